using Wellevia.ClientApp.Core.Validation.Messages;
using static Wellevia.Shared.RequestUri;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    public partial class RegexValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// {0} is filled with a field label.
        /// </summary>
        private const string DefaultMessageFormat = "{0} Field content must contain only letters, numbers and space";
        private string _regexValue;

        public bool IsOptional { get; set; }
    }
}
