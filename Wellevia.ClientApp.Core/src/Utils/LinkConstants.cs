/*
 * Names of actionable links in the UI, such as log-in, subscribe or terms links.
 */
namespace Wellevia.ClientApp.Core.Utils
{
    public static class LinkConstants
    {
        /// <summary>
        /// Each constant uses nameof, so its value is exactly its own name, for example LogIn holds
        /// "LogIn". Renaming a constant therefore changes its value, which matters wherever the
        /// string is matched.
        /// </summary>
        public const string TermsAndConditions = nameof(TermsAndConditions);
        public const string PrivacyPolicy = nameof(PrivacyPolicy);
        public const string AlreadyHaveAnAccount = nameof(AlreadyHaveAnAccount);
        public const string LogIn = nameof(LogIn);
        public const string RestoreSubscription = nameof(RestoreSubscription);
        public const string SendAgain = nameof(SendAgain);
        public const string ChangePhone = nameof(ChangePhone);
        public const string ReleaseSeat = nameof(ReleaseSeat);
        public const string ExtendSeat = nameof(ExtendSeat);
        public const string LogOut = nameof(LogOut);
        public const string Subscribe = nameof(Subscribe);
        public const string ShowLicense = nameof(ShowLicense);
        public const string SignUp = nameof(SignUp);
    }
}
