/*
 * Onboarding login step that adds a forgot-password action on top of LoginStepBaseViewModel, which
 * receives the navigation service, sign-in manager and login button provider for the sign-in
 * itself. The command is built once in the constructor and opens ForgotPasswordViewModel, while
 * the label and the restore flag are constant values for the view to bind to.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services.Cms;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.Validation.Annonations;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    [Core.Validation.Annonations.Onboarding]
    public class LoginStepViewModel : LoginStepBaseViewModel
    {
        private readonly IMvxAsyncCommand _forgotPasswordCommand;

        /// <summary>
        /// Never assigned after initialisation, so CanRestore is always false for this step.
        /// </summary>
        private readonly bool _canRestore = false;

        public LoginStepViewModel(
            IMvxNavigationService mvxNavigationService,
            ISignInManager signInManager,
            ILoginButtonItemProvider loginButtonItemProvider)
            : base(mvxNavigationService, signInManager, loginButtonItemProvider)
        {
            // The navigation service field is inherited from the base class, and no parameter is
            // passed to the forgot-password screen.
            _forgotPasswordCommand = new MvxAsyncCommand(() => _mvxNavigationService.Navigate<ForgotPasswordViewModel>());
        }

        public IMvxAsyncCommand ForgotPasswordCommand
        {
            get { return _forgotPasswordCommand; }
        }

        public string ForgotMyPasswordLabel
        {
            get
            {

                // A fixed English string, not a localised resource.
                return "Forgot my password";
            }
        }

        public bool CanRestore
        {
            get { return _canRestore; }
        }
    }
}
