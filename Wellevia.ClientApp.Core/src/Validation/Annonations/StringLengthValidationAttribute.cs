/*
 * A validation rule that passes when a text's length lies between MinimumLength and MaximumLength,
 * both included. Example: with bounds 2 and 5, "abc" passes while "" and "abcdef" fail.
 */
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    public partial class StringLengthValidationAttribute : ValidationAttribute
    {
        private const string DefaultMessageFormat = "{0} length must be between {1} and {2} characters";
        public int MaximumLength { get; private set; }
        public int MinimumLength { get; private set; } = 0;

        public StringLengthValidationAttribute(int minimumLength, int maximumLength, string messageText = DefaultMessageFormat, MessageSeverity messageSeverity = MessageSeverity.Error)
            : base(messageText, messageSeverity)
        {
            MinimumLength = minimumLength;
            MaximumLength = maximumLength;
        }

        /// <summary>
        /// An absent value is left to the required rule.
        /// </summary>
        public override bool IsValid(object value, object parent)
        {
            // A value that is not a string becomes null here, and so it passes like an absent one.
            var text = value as string;
            return text == null || (text.Length >= MinimumLength && text.Length <= MaximumLength);
        }
    }
}
