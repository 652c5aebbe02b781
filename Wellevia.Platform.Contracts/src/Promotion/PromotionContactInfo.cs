/*
 * Carries a contact form submission as JSON. It holds the form kind from ContactInfoType, the
 * sender's name, email, phone and message, institution fields, and a string dictionary for any
 * further fields.
 */
using Newtonsoft.Json;
using Wellevia.Shared;
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Promotion
{
    public class PromotionContactInfo
    {
        [JsonProperty("formType")]
        public ContactInfoType FormType { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("welleviaEmail")]
        public string WelleviaEmail { get; set; }

        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        [JsonProperty("institutionType")]
        public string InstitutionType { get; set; }

        [JsonProperty("institutionName")]
        public string InstitutionName { get; set; }

        /// <summary>
        /// The dictionary has no initializer, so it stays null when the key is absent and readers
        /// must check it before iterating.
        /// </summary>
        [JsonProperty("extraProperties")]
        public Dictionary<string, string> ExtraProperties { get; set; }
    }
}
