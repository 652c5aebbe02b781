/*
 * Marks a field or property as required: text must hold a non-blank character, and other values
 * must not be null, with the default message localized by the base class.
 */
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

        public RequiredValidationAttribute(string messageText = DefaultMessageFormat, MessageSeverity messageSeverity = MessageSeverity.Error)
            : base(messageText, messageSeverity)
        {
        }

        public override bool IsValid(object value, object parent)
        {
            // Whitespace-only text such as "  " fails, while a non-string value like 0 or false
            // passes, since only null is rejected.
            return value is string text ? !string.IsNullOrWhiteSpace(text) : value != null;
        }
    }
}
