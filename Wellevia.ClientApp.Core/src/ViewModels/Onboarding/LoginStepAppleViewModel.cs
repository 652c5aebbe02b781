/*
 * Builds a login step view model that hands navigation, sign-in and login-button dependencies to
 * LoginStepBaseViewModel, which provides the login behaviour. Beyond that, the constructor only
 * stores the receipt manager.
 */
using System.Diagnostics.CodeAnalysis;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Cms;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.Services.Cms;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    [Onboarding]
    public class LoginStepAppleViewModel : LoginStepBaseViewModel
    {
        private readonly IReceiptManager _receiptManager;

        public LoginStepAppleViewModel(IMvxNavigationService mvxNavigationService,
            ISignInManager signInManager,
            ILoginButtonItemProvider loginButtonItemProvider,
            IReceiptManager receiptManager)
            : base(mvxNavigationService,
                signInManager,
                loginButtonItemProvider)
        {
            _receiptManager = receiptManager;
        }

        /// <summary>
        /// Get-only with no initializer, and the constructor shown does not set it, so it reads
        /// false.
        /// </summary>
        public bool CanRestore { get; }
    }
}
