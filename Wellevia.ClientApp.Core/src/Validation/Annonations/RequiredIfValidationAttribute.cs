/*
 * Conditional required-field rule: the value must be filled in only while a bool property of the
 * parent, found by reflection, is true.
 */
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    public class RequiredIfValidationAttribute : ValidationAttribute
    {
        private const string DefaultMessageFormat = "This cannot be blank";
        private readonly string _boolPropertyName;

        public RequiredIfValidationAttribute(string boolPropertyName, string messageText = DefaultMessageFormat, MessageSeverity messageSeverity = MessageSeverity.Error)
            : base(messageText, messageSeverity)
        {
            _boolPropertyName = boolPropertyName;
        }

        /// <summary>
        /// The value is required only while the parent's flag named in the constructor is set.
        /// </summary>
        public override bool IsValid(object value, object parent)
        {
            // A null parent, a missing property or a non-bool value all give false, so the rule
            // then passes.
            var required = parent?.GetType().GetProperty(_boolPropertyName)?.GetValue(parent) as bool? ?? false;
            // Strings must hold non-whitespace text, so "  " fails; a value of any other type only
            // has to be non-null.
            return !required || (value is string text ? !string.IsNullOrWhiteSpace(text) : value != null);
        }
    }
}
