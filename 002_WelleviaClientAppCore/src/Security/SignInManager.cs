using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Security
{
    public class SignInManager : ISignInManager
    {
        public SignInManager(IDialogService dialogService, IMvxNavigationService mvxNavigationService, IUserService userService,
            IBillingService billingService, IAppSettingsService appSettingsService, IMvxLogProvider mvxLogProvider,
            IDynamicSeatsService dynamicSeatsService)
        {
            _dialogService = dialogService;
            _mvxNavigationService = mvxNavigationService;
            _userService = userService;
            _billingService = billingService;
            _appSettingsService = appSettingsService;
            _log = mvxLogProvider.GetLogFor<SignInManager>();
            _dynamicSeatsService = dynamicSeatsService;
        }

        public void InitPostAuthLink(NavLink navLink)
        {
            _postAuthNavLink = navLink;
        }

        /// <summary>
        /// Signs in with a token a provider issued (an app link or the magic link mail); failure
        /// shows an alert and stops.
        /// </summary>
        public async Task LoginWithAuthToken(string authToken, string provider)
        {
            await _dialogService.ShowSpinner();
            OperationResult result;
            try
            {
                result = await _userService.LoginWithAuthToken(authToken, provider, _shouldHookSubscriptionToAccount, CancellationToken.None);
            }
            finally
            {
                await _dialogService.HideSpinner();
            }

            if (result.IsCanceled)
            {
                return;
            }

            if (!result.IsSuccessful)
            {
                await _dialogService.ShowError(result.Errors?.FirstOrDefault() ?? AppResource.CreateAccountSomethingWentWrong);
                return;
            }

            await NavigateAfterAuthentication();
        }

        /// <summary>
        /// Creates the account through the provider, then opens the app like after a sign-in.
        /// </summary>
        public async Task SocialSignup(AuthenticationMode authenticationMode, bool shouldHookSubscriptionToAccount)
        {
            _shouldHookSubscriptionToAccount = shouldHookSubscriptionToAccount;

            await _dialogService.ShowSpinner();
            OperationResult result;
            try
            {
                result = await _userService.SignupWithExternalProvider(new OnboardingModel { AuthenticationProvider = authenticationMode },
                    shouldHookSubscriptionToAccount, CancellationToken.None);
            }
            finally
            {
                await _dialogService.HideSpinner();
            }

            if (result.IsSuccessful)
            {
                await NavigateAfterAuthentication();
            }
            else if (!result.IsCanceled)
            {
                await _dialogService.ShowError(result.Errors?.FirstOrDefault() ?? AppResource.CreateAccountSomethingWentWrong);
            }
        }

        /// <summary>
        /// E-mail sign-in has its own screen; every other mode signs in through its provider.
        /// </summary>
        public async Task LoginWith(AuthenticationMode mode, bool shouldHookSubscriptionToAccount)
        {
            _shouldHookSubscriptionToAccount = shouldHookSubscriptionToAccount;

            if (mode == AuthenticationMode.Custom)
            {
                await _mvxNavigationService.Navigate<CustomLoginViewModel, LoginParams>(new LoginParams
                {
                    Flags = LoginFlags.CanNavigateBack | (shouldHookSubscriptionToAccount ? LoginFlags.HookSubscriptionToAccount : 0),
                    PostAuthNavLink = _postAuthNavLink
                });
                return;
            }

            var result = await PerformLogin(mode, shouldHookSubscriptionToAccount);
            if (result.IsSuccessful)
            {
                await NavigateAfterAuthentication();
            }
            else if (!result.IsCanceled)
            {
                await _dialogService.ShowError(result.Errors?.FirstOrDefault() ?? AppResource.SomethingWentWrong);
            }
        }

        /// <summary>
        /// Signs in silently with the profile that owns the receipt.
        /// </summary>
        public async Task<bool> CreateOrLoginAutoProfile(ReceiptModel receipt)
        {
            _loginCancellation = new CancellationTokenSource();
            var result = await _userService.LoginWithReceipt(receipt, _loginCancellation.Token);
            _loginCancellation = null;

            return result.IsSuccessful;
        }

        /// <summary>
        /// The stored link is opened once; without one the discover screen is shown.
        /// </summary>
        private async Task NavigateAfterAuthentication()
        {
            var navToTrigger = _postAuthNavLink;
            _postAuthNavLink = null;
            await _mvxNavigationService.Navigate<MainViewModel, NavLink>(navToTrigger);
        }

        private async Task<OperationResult> PerformLogin(AuthenticationMode authenticationMode, bool shouldHookSubscriptionToAccount)
        {
            // The spinner stays up until the sign-in has finished.
            await _dialogService.ShowSpinner();

            _loginCancellation = new CancellationTokenSource();
            try
            {
                return await _userService.LoginWithExternalProvider(authenticationMode, shouldHookSubscriptionToAccount, _loginCancellation.Token);
            }
            finally
            {
                _loginCancellation = null;
                await _dialogService.HideSpinner();
            }
        }

        private readonly IDialogService _dialogService;
        private readonly IMvxNavigationService _mvxNavigationService;
        private readonly IUserService _userService;
        private readonly IBillingService _billingService;
        private readonly IAppSettingsService _appSettingsService;
        private readonly IMvxLog _log;
        private readonly IDynamicSeatsService _dynamicSeatsService;
        private CancellationTokenSource _loginCancellation;
        private NavLink _postAuthNavLink;
        private bool _shouldHookSubscriptionToAccount = false;
    }
}
