/*
 * Describes an artist for promotion views as a JSON contract, covering identity, description,
 * cover image, life dates, origin country and featuring details. Birth and death dates are
 * nullable, so an unknown date stays null instead of becoming DateTime.MinValue. Each date has a
 * nullable integer companion field.
 */
using System;
using Newtonsoft.Json;

namespace Wellevia.Platform.Contracts.Promotion
{
    public class PromotionArtistModel
    {
        [JsonProperty("artistRef")]
        public string ArtistRef { get; set; }

        [JsonProperty("artistName")]
        public string ArtistName { get; set; }

        [JsonProperty("artistDescription")]
        public string ArtistDescription { get; set; }

        [JsonProperty("coverUrl")]
        public string CoverUrl { get; set; }

        [JsonProperty("dateOfBirth")]
        public DateTime? DateOfBirth { get; set; }

        [JsonProperty("dateOfBirthParts")]
        public int? DateOfBirthParts { get; set; }

        [JsonProperty("dateOfDeath")]
        public DateTime? DateOfDeath { get; set; }

        [JsonProperty("dateOfDeathParts")]
        public int? DateOfDeathParts { get; set; }

        [JsonProperty("originCountry")]
        public string OriginCountry { get; set; }

        /// <summary>
        /// The JSON key is spelled with a lowercase "t" in "worktitle", so the serialized name does
        /// not match the property's casing.
        /// </summary>
        [JsonProperty("worktitleContributionsCount")]
        public int WorkTitleContributionsCount { get; set; }

        [JsonProperty("slug")]
        public string Slug { get; set; }

        /// <summary>
        /// IsFeatured and FeaturedDisplayOrder are non-nullable, so they read as false and 0 when
        /// the keys are missing from incoming JSON.
        /// </summary>
        [JsonProperty("isFeatured")]
        public bool IsFeatured { get; set; }

        [JsonProperty("featuredDisplayOrder")]
        public int FeaturedDisplayOrder { get; set; }

        [JsonProperty("featuredLogo")]
        public string FeaturedLogo { get; set; }
    }
}
