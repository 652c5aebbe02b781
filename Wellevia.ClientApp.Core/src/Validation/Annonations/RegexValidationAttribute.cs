/*
 * A validation rule that checks a text value against the pattern it was given. A null value always
 * passes, and an empty value passes without matching only when IsOptional is set.
 */
using Wellevia.ClientApp.Core.Validation.Messages;
using static Wellevia.Shared.RequestUri;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    public partial class RegexValidationAttribute : ValidationAttribute
    {
        private const string DefaultMessageFormat = "{0} Field content must contain only letters, numbers and space";
        private string _regexValue;

        public bool IsOptional { get; set; }

        public RegexValidationAttribute(string messageText, string regexValue, MessageSeverity messageSeverity = MessageSeverity.Error)
            : base(messageText ?? DefaultMessageFormat, messageSeverity)
        {
            _regexValue = regexValue;
        }

        /// <summary>
        /// An absent value is left to the required rule, and an empty one passes when the field is
        /// optional.
        /// </summary>
        public override bool IsValid(object value, object parent)
        {
            var text = value as string;
            if (text == null || (IsOptional && text.Length == 0))
                return true;
            // IsMatch succeeds on a match anywhere in the text, so the pattern needs ^ and $
            // anchors to check the whole value. No options are passed, so matching is
            // case-sensitive.
            return System.Text.RegularExpressions.Regex.IsMatch(text, _regexValue);
        }
    }
}
