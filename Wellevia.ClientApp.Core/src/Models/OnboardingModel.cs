/*
 * Carries the onboarding flow's state between screens: the typed credentials, the current sign-up
 * step, the authentication mode, the login context, where to go after authentication, and a
 * validation message for each field.
 */
using MvvmCross;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Models
{
    public class OnboardingModel
    {
        #region Properties

        public string Email { set; get; }

        public string Name { set; get; }

        public string Password { set; get; }

        public string ConfirmPassword { set; get; }

        public bool TermsAndConditions { set; get; }

        public bool IsSocialLogin { set; get; }

        public EmailSignUpStep CurrentStep { set; get; }

        /// <summary>
        /// Only this assembly can set it, and GetSignupInfo copies it into SignupInfo.Mode.
        /// </summary>
        public AuthenticationMode AuthenticationProvider { get; internal set; }

        public LoginContext LoginContext { set; get; }

        public bool ShouldConvertAutoProfile { set; get; }

        public NavLink PostAuthNavLink { set; get; }

        public string NameValidationMessage { set; get; }

        public string EmailValidationMessage { set; get; }

        public string PasswordValidationMessage { set; get; }

        public string ConfirmPasswordValidationMessage { set; get; }

        #endregion

        /// <summary>
        /// The sign-up details typed in during onboarding; null while no e-mail address is given,
        /// as after a social sign-in.
        /// </summary>
        public SignupInfo GetSignupInfo()
        {
            return string.IsNullOrWhiteSpace(Email)
                ? null
                : new SignupInfo { Email = Email.Trim(), FirstName = Name, Password = Password, Mode = AuthenticationProvider };
        }
    }
}
