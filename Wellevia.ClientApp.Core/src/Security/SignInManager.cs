/*
 * Drives sign-in flows on top of the user service: it shows a loading popup, runs the login, then
 * navigates on success or alerts on failure. A link stored by InitPostAuthLink decides where a
 * sign-in lands. LoginWith consumes that link once, while LoginWithAuthToken passes it to the main
 * screen without clearing it. CreateOrLoginAutoProfile signs in with a receipt and keeps its
 * cancellation source in a field only during that call, so a PerformLogin call running meanwhile
 * shares its token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.ViewModels;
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

        /// <summary>
        /// Stores the link to open after the next sign-in; a later call replaces it, and null makes
        /// LoginWith go to the main screen.
        /// </summary>
        public void InitPostAuthLink(NavLink navLink)
        {
            _postAuthNavLink = navLink;
        }

        /// <summary>
        /// Signs in with a token a provider issued, then opens the stored link or the discover
        /// screen; cancel or failure shows an alert and stops.
        /// </summary>
        public async Task LoginWithAuthToken(string authToken, string provider)
        {
            var shouldHookSubscriptionToAccount = false;
            var loader = await _mvxNavigationService.NavigateToLoadingPopup();
            loader.Title = AppResource.Processing;
            var result = await ValidateProviderTokenAndRegister(authToken, provider);
            // The loader is closed before the result is checked, so it goes away on success,
            // cancel and failure alike.
            await _mvxNavigationService.Close(loader);
            if (result.IsSuccessful)
            {
                // The sign-in opens the screen of the stored link, or the discover screen.
                await _mvxNavigationService.Navigate<MainViewModel, NavLink>(_postAuthNavLink);
            }
            else if (result.IsCanceled)
            {
                // Cancel is told apart from failure by IsCanceled; both paths show an alert and
                // return without navigating.
                await _dialogService.ShowError(AppResource.Cancel);
                return;
            }
            else
            {
                await _dialogService.ShowError(AppResource.CreateAccountSomethingWentWrong);
                return;
            }
        }

        private async Task<OperationResult> ValidateProviderTokenAndRegister(string authToken, string provider)
        {
            var signupResult = await _userService.LoginWithAuthToken(authToken, provider, false);
            var shouldHookSubscriptionToAccount = false;
            // The flag is set only when the error list holds the exact entry "exists"; every other
            // call, including a successful one, resets it to false.
            if (signupResult.Errors != null && signupResult.Errors.Count > 0)
            {
                if (signupResult.Errors.Contains("exists"))
                {
                    shouldHookSubscriptionToAccount = true;
                }
            }

            _shouldHookSubscriptionToAccount = shouldHookSubscriptionToAccount;
            return signupResult;
        }

        /// <summary>
        /// Unlike LoginWith, this ignores the stored link and opens the main screen on success; on
        /// failure it does nothing further.
        /// </summary>
        public async Task SocialSignup(AuthenticationMode authenticationMode, bool shouldHookSubscriptionToAccount)
        {
            var result = await PerformLogin(authenticationMode, shouldHookSubscriptionToAccount);
            if (result.IsSuccessful)
            {
                await _mvxNavigationService.Navigate<MainViewModel>();
            }
        }

        public async Task LoginWith(AuthenticationMode mode, bool shouldHookSubscriptionToAccount)
        {
            var result = await PerformLogin(mode, shouldHookSubscriptionToAccount);
            if (result.IsSuccessful)
            {
                if (_postAuthNavLink != null)
                {
                    // The link is cleared before navigating so it is used once; a later sign-in
                    // without a new link goes to the main screen.
                    var navToTrigger = _postAuthNavLink;
                    _postAuthNavLink = null;
                    await _mvxNavigationService.NavigateToLink(navToTrigger);
                }
                else
                {
                    await _mvxNavigationService.Navigate<MainViewModel>();
                }
            }
        }

        private async Task<OperationResult> PerformLogin(AuthenticationMode authenticationMode, bool shouldHookSubscriptionToAccount)
        {
            // The popup navigation is started without awaiting, so the popup shows while the login
            // runs; its task is awaited only after Close, whatever the result.
            var loadingPopupViewModel = new LoadingPopupViewModel(null);
            var loadingTask = _mvxNavigationService.Navigate(loadingPopupViewModel);
            
            // _loginCancellation is only set while an automatic profile signs in, so the token here
            // is None unless that sign-in is running.
            var result = await _userService.LoginWithExternalProvider(authenticationMode, shouldHookSubscriptionToAccount, _loginCancellation?.Token ?? CancellationToken.None);
            if (result.IsSuccessful)
            {
                await _mvxNavigationService.Close(loadingPopupViewModel);
                await loadingTask;
            }
            else
            {
                await _mvxNavigationService.Close(loadingPopupViewModel);
                await loadingTask;
            }
            return result;
        }

        /// <summary>
        /// Signs in silently with the profile that owns the receipt.
        /// </summary>
        public async Task<bool> CreateOrLoginAutoProfile(ReceiptModel receipt)
        {
            // A new source is made for each call and set to null once the login returns; if
            // LoginWithReceipt throws, the field keeps this source.
            _loginCancellation = new CancellationTokenSource();
            var result = await _userService.LoginWithReceipt(receipt, _loginCancellation.Token);
            _loginCancellation = null;

            return result.IsSuccessful;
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
        /// <summary>
        /// Set by ValidateProviderTokenAndRegister from the latest provider-token result.
        /// </summary>
        private bool _shouldHookSubscriptionToAccount = false;
    }
}
