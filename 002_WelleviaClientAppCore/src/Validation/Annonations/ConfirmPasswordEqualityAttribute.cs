using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    /// <summary>
    /// The default message is a key and not literal text.
    /// </summary>
    public class ConfirmPasswordEqualityAttribute : ValidationAttribute
    {
        private const string DefaultMessageFormat = "PasswordRepeatMatching";
        private readonly string _equalPropertyName;
    }
}
