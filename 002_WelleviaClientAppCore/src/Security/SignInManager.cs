using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Navigation;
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

        public void InitPostAuthLink(NavLink navLink)
        {
            _postAuthNavLink = navLink;
        }

        /// <summary>
        /// Signs in through a social provider, asks the user to confirm, then logs in with a
        /// seat-based mode; cancel or failure shows an alert and stops.
        /// </summary>
        public async Task PerformProviderLogin(string authToken, string provider)
        {
            var shouldHookSubscriptionToAccount = false;
            var loader = await _dialogService.LoadingDialog();
            loader.Message = LocalizedStrings.ValidatingSocialRegistrationMessage;
            var result = await ValidateProviderTokenAndRegister(authToken, provider);
            await loader.CancelAsync();
            if (result.IsSuccessful)
            {
                var indexViewModel = await _dialogService.ShowPopupAndWaitAsync(new AccountValidatedViewModel(result.Model, _postAuthNavLink));
                // Subscription hook-up is skipped only when the popup leads on to registration; a
                // null popup result counts as hook-up.
                shouldHookSubscriptionToAccount = indexViewModel?.NavigateToAction?.Target != typeof(RegistrationViewModel).Name;
            }
            else if (result.IsCanceled)
            {
                await _dialogService.Alert(LocalizedStrings.RegistrationCanceled);
                return;
            }
            else
            {
                await _dialogService.Alert(LocalizedStrings.AccountRegistrationFailed);
                return;
            }

            // A successfully hooked seat turns the login into Buyout, otherwise it is Free.
            var authenticationMode = await _dynamicSeatsService.TryHookUserSeat()
                ? AuthenticationMode.Buyout : AuthenticationMode.Free;

            await PerformLogin(authenticationMode, shouldHookSubscriptionToAccount);
        }

        private async Task<OperationResult<LoginContext>> ValidateProviderTokenAndRegister(string authToken, string provider)
        {
            var claims = new SocialAuthenticationModel(string.Empty, string.Empty, authToken, provider, null);
            var signupResult = await _userService.SignupAsync(claims);
            var shouldHookSubscriptionToAccount = false;
            // An "exists" error means the account is already there, so it is marked for
            // subscription hook-up; any errors are still returned to the caller.
            if (signupResult.Errors != null && signupResult.Errors.Count > 0)
            {
                if (signupResult.Errors.Contains("exists"))
                {
                    shouldHookSubscriptionToAccount = true;
                }
            }

            // Saved on every call, so a later sign-in overwrites the earlier flag.
            await _appSettingsService.SaveSettingsAsync(new LocalAppSettings() { ShouldHookSubscriptionToAccount = shouldHookSubscriptionToAccount, SubmittedSetDate = DateTimeOffset.UtcNow });
            return signupResult;
        }

        public async Task PerformAuthentication(AuthenticationMode authenticationMode, bool shouldHookSubscriptionToAccount)
        {
            var result = await PerformLogin(authenticationMode, shouldHookSubscriptionToAccount);
            if (result.IsSuccessful)
            {
                await _mvxNavigationService.Navigate<AccountViewModel>();
            }
        }

        public async Task PerformLoginWithMode(AuthenticationMode mode, bool shouldHookSubscriptionToAccount)
        {
            var hookedToSubscription = await _dynamicSeatsService.TryHookUserSeat();

            // The caller's flag is used only when no seat was hooked and the mode is Buyout;
            // otherwise the hook outcome decides.
            var shouldHookToSubs = (!hookedToSubscription && mode == AuthenticationMode.Buyout)
                ? shouldHookSubscriptionToAccount
                : hookedToSubscription;

            var result = await PerformLogin(mode, shouldHookToSubs);
            if (result.IsSuccessful)
            {
                if (_postAuthNavLink != null)
                {
                    var navToTrigger = _postAuthNavLink;
                    _postAuthNavLink = null;
                    _mvxNavigationService.Do(navToTrigger);
                }
                else
                {
                    await _mvxNavigationService.Navigate<AccountViewModel>();
                }
            }
        }

        private async Task<OperationResult> PerformLogin(AuthenticationMode authenticationMode, bool shouldHookSubscriptionToAccount)
        {
            // The sign-in dialog is closed first so the loading popup is not shown over it.
            await _mvxNavigationService.Close<ISignInDialog>();

            var loadingPopupViewModel = new LoadingPopupViewModel();
            // The popup task is not awaited here; it is awaited after the cancel so the popup has
            // closed before returning.
            var loadingTask = _dialogService.ShowPopupAndWaitAsync(loadingPopupViewModel);
            
            // _loginCancellation is never assigned in this class, so the token is always None.
            var result = await _userService.LoginAsync(authenticationMode, _loginCancellation?.Token ?? CancellationToken.None);
            if (result.IsSuccessful)
            {
                await _userService.InitializeAsync();
                // call to update tags
                await _billingService.UpdateUserCrmStatus();
                
                await loadingPopupViewModel.CancelAsync();
                await loadingTask;
            }
            else
            {
                await loadingPopupViewModel.CancelAsync();
                await loadingTask;
            }
            return result;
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
