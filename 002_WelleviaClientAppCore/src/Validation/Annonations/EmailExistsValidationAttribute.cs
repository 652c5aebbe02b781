using MvvmCross;
using Wellevia.ClientApp.Core.ApiClient;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    public class EmailExistsValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// {0} is filled with the field's name.
        /// </summary>
        private const string DefaultMessageFormat = "{0} is already registered";
        private bool _emailIsAvailable;
    }
}
