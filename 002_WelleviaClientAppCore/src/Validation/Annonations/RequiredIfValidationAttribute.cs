using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    /// <summary>
    /// The default message is literal English text, unlike the key-style defaults.
    /// </summary>
    public class RequiredIfValidationAttribute : ValidationAttribute
    {
        private const string DefaultMessageFormat = "This cannot be blank";
        private readonly string _boolPropertyName;
    }
}
