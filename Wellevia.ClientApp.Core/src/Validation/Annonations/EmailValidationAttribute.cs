using System.Text.RegularExpressions;
using Wellevia.ClientApp.Core.Validation.Messages;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    public partial class EmailValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// {0} is filled with a field label ahead of the fixed text.
        /// </summary>
        private const string DefaultMessageFormat = "{0} Invalid email format";
        private RegexOptions _regexOptions;

        public bool IsOptional { get; set; }

        /// <summary>
        /// A new Regex is built on every access, using the shared pattern and the current options.
        /// </summary>
        private Regex EmailRegex => new Regex(RequestUri.EmailRegex, _regexOptions);

        public EmailValidationAttribute(string messageText = DefaultMessageFormat, MessageSeverity messageSeverity = MessageSeverity.Error)
            : base(messageText, messageSeverity)
        {
            _regexOptions = RegexOptions.IgnoreCase;
        }

        /// <summary>
        /// Leading and trailing blanks are not part of the address; an empty value passes only when
        /// the field is optional.
        /// </summary>
        public override bool IsValid(object value, object parent)
        {
            var email = (value as string)?.Trim();
            if (string.IsNullOrEmpty(email))
                return IsOptional;
            return EmailRegex.IsMatch(email);
        }
    }
}
