using System;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.Services.UserProfile;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Platform.Contracts.Constants;
using Wellevia.Platform.Contracts.Identity;
using Wellevia.Shared;
using Wellevia.Shared.Exceptions;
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
        public async Task<OperationResult> LoginAsync(string email, string password, bool shouldHookSubscriptionToAccount, CancellationToken cancellationToken)
        {
            OperationResult result;

            if (shouldHookSubscriptionToAccount && !_billingService.AppMigrationMade)
            {
                // login needs a valid purchase to work. this path is executed only if user is migrating his account
                result = await _billingService.PurchaseAnonymously(
                    _authenticationHandler.AnonymousLifetimePlan, _authenticationHandler.UserId, cancellationToken);

                try
                {
                    // test if this account is already registered. in this case we do not send the receipt to avoid an already registered receipt error
                    var emailExistResult = await _userProfileApi.InvokeAsync(f => f.ExistUserAsync(new UserModel { Email = email }), cancellationToken);

                    if (emailExistResult.ExistUsername)
                    {
                        shouldHookSubscriptionToAccount = false;
                    }
                }
                catch (Exception e)
                {
                    _log.Trace(e, "Trying to test if email already exist in Wellevia");
                }
                
            }
            else
            {
                result = OperationResult.Success();
            }

            if (result.IsValid())
            {
                result = await _authenticationHandler.LoginWithPasswordAsync(email, password, cancellationToken);

                if(result.IsValid())
                {
                    AnswersHelper.Log(new AnswersLoginEvent("Wellevia", result.Context.AuthMode == AuthenticationMode.Server));

                    if (result.Context.AuthMode == AuthenticationMode.Server) // just update data if server mode
                    {
                        try
                        {
                            await RegisterProfileAsync(cancellationToken);
                        }
                        catch (Exception e)
                        {
                            _log.Trace(e, "Trying to register profile. This should mean that user has anonymous / timlimited");
                            result.Fail(ErrorRegisterProfile);
                        }
                        
                    }
                    else
                    {
                        result.Fail(LocalizationKeys.AuthWelleviaLoginAccountAlreadyExistsTitle);
                    }
                }
            }

            // if there were purchases, user added them in anonymous profile
            if (result.Context.Data is LoginContext loginContext && loginContext.PreviousAuthMode == AuthenticationMode.Anonymous)
            {
                if (result.Context.AuthMode == AuthenticationMode.Server)
                {
                    result = (await _billingRestore.RestorePurchasesAsync()).GetSubscriptionResult();

                    if (result.IsValid() || !shouldHookSubscriptionToAccount)
                    {
                        return result;
                    }
                    
                    _log.Trace("Auto-Login new user with failed subscription rescue!");

                    result = await RestoreSubscriptionWithInAppReceiptAsync();

                    if (result.IsValid())
                    {
                        return result;
                    }
                    
                    // subscription conversion but no purchase?
                    if (result.Context.Data is RestoreSubscriptionResult restoreSubscriptionResult)
                    {
                        switch (restoreSubscriptionResult.Status)
                        {
                            case RestoreSubscriptionStatus.NotReceipt:
                                _log.Warn("NO PURCHASE TO TRANSFER 1");
                                return result;

                            case RestoreSubscriptionStatus.Ok:
                                _log.Warn("Account already had purchase!");
                                return OperationResult.Success(new Context(new LoginContext(loginContext.Token), result.Message));

                           case RestoreSubscriptionStatus.Transfered:
                                _log.Warn("TRANSFERRED STATUS");
                                return result;

                            default:
                                _log.Fatal("UNKNOWN STATUS!" + restoreSubscriptionResult.Status.ToString());
                                return OperationResult.Fail("UNKNOWN STATUS:" + restoreSubscriptionResult.Status.ToString());
                        }
                    }
                    else
                    {
                        _log.Warn("ANOTHER TYPE");
                        return result;
                    }
                }
                else
                {
                    _log.Warn("MODE IS NOT SERVER?");
                    return result;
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
        private async Task<OperationResult> LoginAsync(
            AuthenticationMode authenticationMode = AuthenticationMode.Server,
            bool shouldHookSubscriptionToAccount = false,
            CancellationToken cancellationToken = new CancellationToken())
        {
            var result = await _authenticationHandler.LoginAutoAsync(authenticationMode, cancellationToken);

            if (result.IsValid())
            {
                AnswersHelper.Log(new AnswersLoginEvent(AuthenticationModeExt.Login, result.Context.AuthMode == AuthenticationMode.Server));

                if (!result.Context.AuthMode.SubscriptionRestorePerformed() && shouldHookSubscriptionToAccount)
                {
                    var restoreReceipt = await RestoreSubscriptionWithInAppReceiptAsync();
                    if (restoreReceipt.IsValid())
                    {
                        return restoreReceipt;
                    }

                    await _dialogService.ShowAlert(restoreReceipt.Message, Strings.Common_Error);
                }

                if (result.Context.AuthMode == AuthenticationMode.Server)
                {
                    try
                    {
                        _userProfileManager.SetIsTemp(false);
                    }
                    catch (Exception e)
                    {
                        _log.Trace(e, "Trying to set IsTemp to false");
                        result.Fail(ErrorRegisterProfile);
                    }
                }

                // just update data if server mode
                if (result.Context.AuthMode == AuthenticationMode.Server)
                {
                    var registerResult = OperationResult.Success();
                    try
                    {
                        registerResult = await RegisterProfileAsync(cancellationToken);
                    }
                    catch (Exception e)
                    {
                        _log.Trace(e, "Trying to register profile.  This should mean that user has anonymous / timlimited");
                        result.Fail(ErrorRegisterProfile);
                    }
                    // Note that this method may fail but login could have succeeded
                    // case like email not verified or not found in server (unrecoupled import, continue without it)
                    return registerResult;
                }
            }

            return result;
        }

        public async Task<OperationResult> SignupAsync(OnboardingModel onboardingModel, bool shouldHookSubscriptionToAccount,
            CancellationToken cancellationToken)
        {
            var isTemp = _userProfileManager.IsTemp();
#if WINDOWS || WIN32
            if (isTemp) return OperationResult.Success();
#else
            if (isTemp) return OperationResult.Success();

            if (!isTemp)
            {
                if (FCMTokenService.Instance == null)
                    await Task.Delay(1000);
                await AppContainer.Locator.Resolve<FCMTokenService>().InitializeAsync();
            }
#endif

            var result = OperationResult.Success();

            var signupInfo = onboardingModel.GetSignupInfo();

            if (signupInfo != null)
            {
                var isLurker = string.IsNullOrEmpty(onboardingModel.UserName);

                var registerModel = new RegisterModel
                {
                    Email = signupInfo.Email,
                    Subscribe = signupInfo.SubscribeNewsletter,
                    UserName = isLurker ? _billingService.Profile.AnonymousUsername : onboardingModel.UserName,
                    Password = signupInfo.Password ?? Guid.NewGuid().ToString("N")
                };

                registerModel.UpdateTitle();
                
                if (await _identityApi.InvokeAsync(f => f.RegisterAsync(registerModel), cancellationToken) == false)
                {
                    return result;
                }
                
                AnswersHelper.Log(
                    new AnswersLoginEvent(AuthenticationModeExt.RegisterProfile, shouldHookSubscriptionToAccount));
                MvxInAppAppsFlyerSDK.Instance.CreateSignatureOptions(signupInfo.Email);

                if (!shouldHookSubscriptionToAccount)
                {
                    _authenticationHandler.ForceLogout = false;

                    return result;
                }
                
                result = await LoginAsync(signupInfo.Email, signupInfo.Password, shouldHookSubscriptionToAccount,
                        cancellationToken);

                // we force it to be false here to be sure and WAIT for the confirmation
                _authenticationHandler.ForceLogout = false;
            }
 
            return result;
        }

        internal async Task<OperationResult> RestoreSubscriptionWithInAppReceiptAsync(bool isReceiptTransferIntended = false,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            bool isReceiptTransferredToAuthenticatedAccount = false;

            // is it conversion path, where it is necessary to move the receipt to the server first, if it exists?
            // if this check passes, then the current ui is waiting for confirmation and can't continue without it
            if (_authenticationHandler.AuthenticationMode == AuthenticationMode.Server)
            {
                if (isReceiptTransferIntended)
                {
                    var receiptState = _receiptManager.GetReceiptState();

                    if (receiptState == BackendReceiptState.Available)
                    {
                        var receiptResultCheck = await _receiptManager.GetReceiptFromBackendAsync(string.Empty);

                        if (receiptResultCheck.Status != RestoreSubscriptionStatus.NotReceipt)
                        {
                            _log.Trace("Conversion problem: receipt was in another account, but is not of the same type");

                            return OperationResult.Fail(Strings.Billing_ReceiptAlreadyAssociatedWithAnAccount);
                        }

                        _log.Trace("receipt is available, but what we have to do first is move it to the auth account");

                        var transferReceiptResult =
                            await _receiptManager.TransferReceiptFromAnonymousProfileAsync();

                        if (transferReceiptResult.IsValid())
                        {
                            _log.Trace("success. now the last receipt should be still available to be retrieved properly");

                            isReceiptTransferredToAuthenticatedAccount = true;
                        }
                        else
                        {
                            _log.Trace("something went wrong. this is not the right path, so the operation fails");

                            return transferReceiptResult;
                        }
                    }
                }
            }

            var restorePurchasesInAppResult = await _billingRestore.RestorePurchasesAsync(isReceiptTransferredToAuthenticatedAccount);

            if (restorePurchasesInAppResult.Status == RestoreSubscriptionStatus.Ok ||
                restorePurchasesInAppResult.Status == RestoreSubscriptionStatus.Transfered)
            {
                await _syncProcess.RunForceSyncAndWaitAsync();
            }

            return restorePurchasesInAppResult.GetSubscriptionResult();
        }

        public async Task<OperationResult> LoginWithProviderAsync(string authToken, string provider, bool shouldHookSubscriptionToAccount,
            CancellationToken cancellationToken)
        {
            var result = await _authenticationHandler.LoginAutoAsync();

            if (result.IsValid())
            {
                AnswersHelper.Log(new AnswersLoginEvent(provider, result.Context.AuthMode == AuthenticationMode.Server));

                if (!result.Context.AuthMode.SubscriptionRestorePerformed() && shouldHookSubscriptionToAccount)
                {
                    var restoreReceipt = await RestoreSubscriptionWithInAppReceiptAsync();
                    if (restoreReceipt.IsValid())
                    {
                        return restoreReceipt;
                    }
                }

                if (result.Context.AuthMode == AuthenticationMode.Server)
                {
                    try
                    {
                        _userProfileManager.SetIsTemp(false);
                    }
                    catch (Exception e)
                    {
                        _log.Trace(e, "Trying to set IsTemp to false");
                        result.Fail(ErrorRegisterProfile);
                    }
                }

                // just update data if server mode
                if (result.Context.AuthMode == AuthenticationMode.Server)
                {
                    try
                    {
                        result = await RegisterProfileAsync(cancellationToken);
                    }
                    catch (Exception e)
                    {
                        _log.Trace(e, "Trying to register profile.");
                        result.Fail(ErrorRegisterProfile);
                    }

                    // Note that this method may fail but login could have succeeded
                    // case like email not verified or not found in server (unrecoupled import, continue without it)
                    return result;
                }
            }

            return result;
        }
    }
}
