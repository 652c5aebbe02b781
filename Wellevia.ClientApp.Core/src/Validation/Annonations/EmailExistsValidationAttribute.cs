/*
 * Validation rule that passes blank input and otherwise asks the identity API, resolved from the
 * IoC container, whether the address is free. The check blocks until the API answers.
 */
using MvvmCross;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    public class EmailExistsValidationAttribute : ValidationAttribute
    {
        private const string DefaultMessageFormat = "{0} is already registered";
        private bool _emailIsAvailable;

        public EmailExistsValidationAttribute(string messageText = DefaultMessageFormat, MessageSeverity messageSeverity = MessageSeverity.Error)
            : base(messageText, messageSeverity)
        {
        }

        /// <summary>
        /// Asks the identity API whether the address is still free; the answer is kept for the
        /// last address checked.
        /// </summary>
        public override bool IsValid(object value, object parent)
        {
            // A value that is not a string counts as empty and passes.
            var email = (value as string)?.Trim();
            if (string.IsNullOrEmpty(email))
                return true;
            var identityApi = Mvx.IoCProvider.Resolve<IPlatformInvoke<IIdentityApi>>();
            // The asynchronous call is waited on synchronously, and any exception it throws
            // reaches the caller of IsValid.
            _emailIsAvailable = identityApi.Invoke(api => api.CheckIfEmailAvaiable(email)).GetAwaiter().GetResult();
            return _emailIsAvailable;
        }
    }
}
