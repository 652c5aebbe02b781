using System;
using MvvmCross;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.Services.Analytics;
using Wellevia.ClientApp.Core.Services.UserProfile;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Platform.Contracts.Identity;
using Wellevia.Shared;
using MvvmCross.Base;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.Constants;

namespace Wellevia.ClientApp.Core.Services
{
    // note: methods are suffixed with Async and always return a Task, for the consistency
    public partial class UserService : IUserService
    {
        public const string RequiresAcceptTermsAndConditions = "RequiresAcceptTermsAndConditions";
        public const string ErrorRegisterProfile = "ErrorRegisterProfile";

        private readonly IUserProfileManager _userProfileManager;
        private readonly IPlatformInvoke<IUserProfileApi> _userProfileApi;
        private readonly IAuthenticationHandler _authenticationHandler;
        private readonly IBillingService _billingService;
        private readonly IBillingRestore _billingRestore;
        private readonly ISyncProcess _syncProcess;
        private readonly IUserProfileService _userProfileService;
        private readonly IReceiptManager _receiptManager;
        private readonly IPlatformInvoke<IIdentityApi> _identityApi;
        private readonly IPlatformInvoke<IIdentityApiAuthorized> _identityApiAuthorized;
        private readonly ITokenStorage _tokenStorage;
        private readonly IDialogService _dialogService;
        private readonly IMvxLog _log;

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public UserService(
            IUserProfileManager userProfileManager,
            IPlatformInvoke<IUserProfileApi> userProfileApi,
            IAuthenticationHandler authenticationHandler,
            IMvxLogProvider mvxLogProvider,
            IBillingService billingService,
            IBillingRestore billingRestore,
            ISyncProcess syncProcess,
            IUserProfileService userProfileService, 
            IPlatformInvoke<IIdentityApi> identityApi,
            IPlatformInvoke<IIdentityApiAuthorized> identityApiAuthorized,
            IReceiptManager receiptManager,
            ITokenStorage tokenStorage,
            IDialogService dialogService)
        {
            _userProfileManager = userProfileManager;
            _userProfileApi = userProfileApi;
            _authenticationHandler = authenticationHandler;
            _billingService = billingService;
            _billingRestore = billingRestore;
            _syncProcess = syncProcess;
            _userProfileService = userProfileService;
            _identityApi = identityApi;
            _identityApiAuthorized = identityApiAuthorized;
            _receiptManager = receiptManager;
            _tokenStorage = tokenStorage;
            _dialogService = dialogService;
            _log = mvxLogProvider.GetLogFor<UserService>();
        }

        /// <summary>
        /// Request user to login into App using own credentials
        /// </summary>
        /// <param name="email">User's email</param>
        /// <param name="password">User's password</param>
        /// <param name="shouldHookSubscriptionToAccount">Restore purchase on app store and connect it to server</param>
        /// <param name="cancellationToken">token to cancel request</param>
        public async Task<OperationResult> LoginWithEmail(string email, string password, bool shouldHookSubscriptionToAccount, CancellationToken cancellationToken)
        {
            OperationResult result;

            result = OperationResult.Successful;

            if (result.IsSuccessful)
            {
                result = await _authenticationHandler.LoginWithCredentials(email, password, IsSafeToTransferReceipt, cancellationToken);

                if(result.IsSuccessful)
                {
                    AnalyticsHelper.TrackLogin(AuthenticationMode.Custom);

                    if ((await _tokenStorage.Get())?.Claims.IsAutoProfile == false) // just update data if server mode
                    {
                        try
                        {
                            await RegisterProfileAsync(cancellationToken);
                        }
                        catch (Exception e)
                        {
                            _log.Trace(e, "Trying to register profile. This should mean that user has anonymous / timlimited");
                            result = new OperationResult<LoginContext>(new List<string> { ErrorRegisterProfile });
                        }
                        
                    }
                    else
                    {
                        result = new OperationResult<LoginContext>(new List<string> { AppResource.EmailAlreadyRegistered });
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Request user to login into App using own credentials and server status
        /// </summary>
        /// <param name="authenticationMode">Expected authentication mode</param>
        /// <param name="shouldHookSubscriptionToAccount">Restore purchase on app store and connect it to server</param>
        /// <param name="cancellationToken">token to cancel request</param>
        public async Task<OperationResult> LoginWithExternalProvider(
            AuthenticationMode authenticationMode = AuthenticationMode.Custom,
            bool shouldHookSubscriptionToAccount = false,
            CancellationToken cancellationToken = new CancellationToken())
        {
            var result = await _authenticationHandler.SocialLogin(authenticationMode, IsSafeToTransferReceipt, cancellationToken);

            if (result.IsSuccessful)
            {
                AnalyticsHelper.TrackLogin(authenticationMode);

                if (authenticationMode != AuthenticationMode.Receipt && shouldHookSubscriptionToAccount)
                {
                    var restoreReceipt = await RestoreSubscriptionWithInAppReceiptAsync();
                    if (restoreReceipt.IsSuccessful)
                    {
                        return restoreReceipt;
                    }

                    await _dialogService.ShowAsync(restoreReceipt.Errors?[0], AppResource.Error, AppResource.Ok);
                }

                if ((await _tokenStorage.Get())?.Claims.IsAutoProfile == false)
                {
                    try
                    {
                        _userProfileManager.Profile.ProfileType = ProfileType.Regular;
                    }
                    catch (Exception e)
                    {
                        _log.Trace(e, "Trying to set IsTemp to false");
                        result = new OperationResult<LoginContext>(new List<string> { ErrorRegisterProfile });
                    }
                }

                // just update data if server mode
                if ((await _tokenStorage.Get())?.Claims.IsAutoProfile == false)
                {
                    var registerResult = OperationResult.Successful;
                    try
                    {
                        registerResult = await RegisterProfileAsync(cancellationToken);
                    }
                    catch (Exception e)
                    {
                        _log.Trace(e, "Trying to register profile.  This should mean that user has anonymous / timlimited");
                        result = new OperationResult<LoginContext>(new List<string> { ErrorRegisterProfile });
                    }
                    // Note that this method may fail but login could have succeeded
                    // case like email not verified or not found in server (unrecoupled import, continue without it)
                    return registerResult;
                }
            }

            return result;
        }

        public async Task<OperationResult> SignupWithExternalProvider(OnboardingModel onboardingModel, bool shouldHookSubscriptionToAccount,
            CancellationToken cancellationToken)
        {
            var isTemp = _userProfileManager.Profile?.ProfileType == ProfileType.Temporary;
#if WINDOWS || WIN32
            if (isTemp) return OperationResult.Successful;
#else
            if (isTemp) return OperationResult.Successful;

            if (!isTemp)
            {
                if (!Mvx.IoCProvider.CanResolve<INotificationService>())
                    await Task.Delay(1000);
                await Mvx.IoCProvider.Resolve<INotificationService>().Initialize();
            }
#endif

            var result = OperationResult.Successful;

            var signupInfo = onboardingModel.GetSignupInfo();

            if (signupInfo != null)
            {
                var isLurker = string.IsNullOrEmpty(onboardingModel.Name);

                var registerModel = new RegisterModel
                {
                    Email = signupInfo.Email,
                    FirstName = isLurker ? signupInfo.FirstName : onboardingModel.Name,
                    Password = signupInfo.Password ?? Guid.NewGuid().ToString("N")
                };

                if (await _identityApi.Invoke2(f => f.SignUp(Utils.Constants.ApiKeys.SignUpApiKey, registerModel, cancellationToken)) == false)
                {
                    return result;
                }
                
                AnalyticsHelper.TrackLogin(onboardingModel.AuthenticationProvider, isSignup: true);

                if (!shouldHookSubscriptionToAccount)
                {
                    return result;
                }
                
                result = await LoginWithEmail(signupInfo.Email, signupInfo.Password, shouldHookSubscriptionToAccount,
                        cancellationToken);
            }
 
            return result;
        }

        internal async Task<OperationResult> RestoreSubscriptionWithInAppReceiptAsync(bool isReceiptTransferIntended = false,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            bool isReceiptTransferredToAuthenticatedAccount = false;

            // is it conversion path, where it is necessary to move the receipt to the server first, if it exists?
            // if this check passes, then the current ui is waiting for confirmation and can't continue without it
            if ((await _tokenStorage.Get())?.Claims.IsAutoProfile == false)
            {
                if (isReceiptTransferIntended)
                {
                    if (_receiptManager.Receipt != null)
                    {
                        if (_receiptManager.ReceiptIsUsedByOtherUser())
                        {
                            _log.Trace("Conversion problem: receipt was in another account, but is not of the same type");

                            return new OperationResult<ReceiptModel>(new List<string> { AppResource.RestorePurchaseError });
                        }

                        _log.Trace("receipt is available, but what we have to do first is move it to the auth account");

                        var transferReceiptResult =
                            await _receiptManager.AssignReceiptToUser(cancellationToken);

                        if (transferReceiptResult)
                        {
                            _log.Trace("success. now the last receipt should be still available to be retrieved properly");

                            isReceiptTransferredToAuthenticatedAccount = true;
                        }
                        else
                        {
                            _log.Trace("something went wrong. this is not the right path, so the operation fails");

                            return new OperationResult<ReceiptModel>(new List<string> { AppResource.RestorePurchaseError });
                        }
                    }
                }
            }

            var restorePurchasesInAppResult = await _billingRestore.RestoreAsync(cancellationToken: cancellationToken);

            if (restorePurchasesInAppResult.FetchResult == PurchaseFetchResult.Fetched &&
                restorePurchasesInAppResult.AssignResult == AssignReceiptResult.NoError)
            {
                await _syncProcess.Restart();
            }

            return restorePurchasesInAppResult.AssignResult == AssignReceiptResult.NoError
                ? OperationResult.Successful
                : new OperationResult<ReceiptModel>(new List<string> { AppResource.RestorePurchaseError });
        }

        public async Task<OperationResult> LoginWithAuthToken(string authToken, string provider, bool shouldHookSubscriptionToAccount,
            CancellationToken cancellationToken)
        {
            var result = await _authenticationHandler.SignInWithAuthToken(authToken, Enum.TryParse(provider, true, out AuthenticationMode mode) ? mode : AuthenticationMode.Custom, cancellationToken);

            if (result.IsSuccessful)
            {
                AnalyticsHelper.TrackLogin(mode);

                if (mode != AuthenticationMode.Receipt && shouldHookSubscriptionToAccount)
                {
                    var restoreReceipt = await RestoreSubscriptionWithInAppReceiptAsync();
                    if (restoreReceipt.IsSuccessful)
                    {
                        return restoreReceipt;
                    }
                }

                if ((await _tokenStorage.Get())?.Claims.IsAutoProfile == false)
                {
                    try
                    {
                        _userProfileManager.Profile.ProfileType = ProfileType.Regular;
                    }
                    catch (Exception e)
                    {
                        _log.Trace(e, "Trying to set IsTemp to false");
                        result = new OperationResult<LoginContext>(new List<string> { ErrorRegisterProfile });
                    }
                }

                // just update data if server mode
                if ((await _tokenStorage.Get())?.Claims.IsAutoProfile == false)
                {
                    try
                    {
                        result = await RegisterProfileAsync(cancellationToken);
                    }
                    catch (Exception e)
                    {
                        _log.Trace(e, "Trying to register profile.");
                        result = new OperationResult<LoginContext>(new List<string> { ErrorRegisterProfile });
                    }

                    // Note that this method may fail but login could have succeeded
                    // case like email not verified or not found in server (unrecoupled import, continue without it)
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// The receipt's profile comes back from the sign-in and is registered when the server
        /// has none yet.
        /// </summary>
        public async Task<OperationResult> LoginWithReceipt(ReceiptModel receiptModel, CancellationToken cancellationToken = default)
        {
            var result = await _authenticationHandler.LoginWithReceipt(receiptModel, cancellationToken);

            if (!result.IsSuccessful)
            {
                return result;
            }

            // Note that this method may fail but login could have succeeded
            var registerResult = await RegisterProfileAsync(cancellationToken);
            if (registerResult.IsSuccessful)
            {
                // The receipt kept on this device is the one the server holds for the account.
                await _receiptManager.UpdateLocalReceipt(cancellationToken);
            }

            return registerResult;
        }

        /// <summary>
        /// Creates the account (or turns the automatic profile into it), then signs in with it.
        /// </summary>
        public async Task<OperationResult> SignUpWithEmail(ISignupInfo signupInfo, bool shouldConvertAutoProfile, CancellationToken cancellationToken)
        {
            var registerModel = new RegisterModel
            {
                Email = signupInfo.Email,
                FirstName = signupInfo.FirstName,
                LastName = signupInfo.LastName,
                Password = signupInfo.Password ?? Guid.NewGuid().ToString("N")
            };

            try
            {
                if (shouldConvertAutoProfile)
                {
                    await _identityApiAuthorized.Invoke2(f => f.UpdateAutoRegistered(registerModel, cancellationToken), maskCancelled: false);
                }
                else if (await _identityApi.Invoke2(f => f.SignUp(Utils.Constants.ApiKeys.SignUpApiKey, registerModel, cancellationToken), maskCancelled: false) == false)
                {
                    return new OperationResult<LoginContext>(new List<string> { AppResource.CreateAccountSomethingWentWrong });
                }
            }
            catch (PlatformInvokeException e)
            {
                _log.Warn($"Sign up failed: {e.Message}");
                return new OperationResult<LoginContext>(new List<string> { e.Output?.ErrorText ?? e.Message });
            }

            return await LoginWithEmail(registerModel.Email, registerModel.Password, false, cancellationToken);
        }

        /// <summary>
        /// Loads the signed-in user's profile, creating it on the server first when there is none
        /// (the server takes the names of the account), then opens the user's key.
        /// </summary>
        private async Task<OperationResult> RegisterProfileAsync(CancellationToken cancellationToken)
        {
            var registered = await _userProfileApi.Invoke2(f => f.CheckIfUserProfileExists(), maskCancelled: false)
                ? await _userProfileManager.RefreshLocal(cancellationToken)
                : await _userProfileManager.RegisterProfile(new SignupInfo(), cancellationToken);

            if (!registered)
            {
                return new OperationResult<LoginContext>(new List<string> { ErrorRegisterProfile });
            }

            await Mvx.IoCProvider.Resolve<ICryptoService>().InitUserKey(_userProfileManager.Profile?.UserId);
            // The signed-in user's data syncs from now on, first pulling what other installs pushed.
            await _syncProcess.Restart();
            // Read again, the settings entry stored for the user (pulled now) wins over the defaults.
            await Mvx.IoCProvider.Resolve<IUserSettingsService>().GetSettings();

            return OperationResult.Successful;
        }

        /// <summary>
        /// A store receipt may move to the signed-in account only when no other account holds it.
        /// </summary>
        private Task<bool> IsSafeToTransferReceipt()
        {
            return Task.FromResult(!_receiptManager.ReceiptIsUsedByOtherUser());
        }
    }
}
