/*
 * Validation rule that passes when a value equals another property of the same parent object,
 * found by reflection, as with a password and its confirmation.
 */
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    public class ConfirmPasswordEqualityAttribute : ValidationAttribute
    {
        private const string DefaultMessageFormat = "PasswordRepeatMatching";
        private readonly string _equalPropertyName;

        public ConfirmPasswordEqualityAttribute(string equalPropertyName, string messageText = DefaultMessageFormat, MessageSeverity messageSeverity = MessageSeverity.Error)
            : base(messageText, messageSeverity)
        {
            _equalPropertyName = equalPropertyName;
        }

        /// <summary>
        /// Valid when the value equals the parent's property named in the constructor.
        /// </summary>
        public override bool IsValid(object value, object parent)
        {
            // With a null parent or no property of that name, other is null, so only a null value
            // passes; Equals goes through the value's own Equals, so two equal strings pass.
            var other = parent?.GetType().GetProperty(_equalPropertyName)?.GetValue(parent);
            return Equals(value, other);
        }
    }
}
