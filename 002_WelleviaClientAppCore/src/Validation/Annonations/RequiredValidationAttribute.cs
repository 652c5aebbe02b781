using System;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    public partial class RequiredValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// Resource key resolved through ResourceType.
        /// </summary>
        private const string DefaultMessageFormat = "ThisCannotBeBlank";

        public Type ResourceType { get; set; }
    }
}
