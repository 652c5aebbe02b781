using System;
using MvvmCross;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.Services.UserProfile;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Platform.Contracts.Identity;
using Wellevia.Shared;
using MvvmCross.Base;
using System.Runtime.CompilerServices;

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
            var result = await _authenticationHandler.LoginWithCredentials(email, password, IsSafeToTransferReceipt, cancellationToken);

            return await CompleteLoginAsync(result, shouldHookSubscriptionToAccount, cancellationToken);
        }

        /// <summary>
        /// Request user to login into App using own credentials and server status
        /// </summary>
        /// <param name="authenticationMode">Expected authentication mode</param>
        /// <param name="shouldHookSubscriptionToAccount">Restore purchase on app store and connect it to server</param>
        /// <param name="cancellationToken">token to cancel request</param>
        public async Task<OperationResult> LoginWithExternalProvider(
            AuthenticationMode authenticationMode,
            bool shouldHookSubscriptionToAccount = false,
            CancellationToken cancellationToken = new CancellationToken())
        {
            var result = await _authenticationHandler.SocialLogin(authenticationMode, IsSafeToTransferReceipt, cancellationToken);

            return await CompleteLoginAsync(result, shouldHookSubscriptionToAccount, cancellationToken);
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
            var registerResult = await RegisterProfileAsync(result.Model, cancellationToken);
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

            var result = await _authenticationHandler.LoginWithCredentials(registerModel.Email, registerModel.Password, IsSafeToTransferReceipt, cancellationToken);

            if (!result.IsSuccessful)
            {
                return result;
            }

            return await RegisterProfileAsync(signupInfo, cancellationToken);
        }

        /// <summary>
        /// Signs in through the provider chosen during onboarding and registers the profile with
        /// the name given there.
        /// </summary>
        public async Task<OperationResult> SignupWithExternalProvider(OnboardingModel onboardingModel, bool shouldHookSubscriptionToAccount,
            CancellationToken cancellationToken)
        {
            var result = await _authenticationHandler.SocialLogin(onboardingModel.AuthenticationProvider, IsSafeToTransferReceipt, cancellationToken);

            if (!result.IsSuccessful)
            {
                return result;
            }

            var names = (onboardingModel.Name ?? string.Empty).Trim().Split(new[] { ' ' }, 2);
            var signupInfo = new SignupInfo
            {
                Email = onboardingModel.Email,
                FirstName = names[0],
                LastName = names.Length > 1 ? names[1] : null,
                Mode = onboardingModel.AuthenticationProvider
            };

            var registerResult = await RegisterProfileAsync(signupInfo, cancellationToken);

            if (registerResult.IsSuccessful && shouldHookSubscriptionToAccount)
            {
                await RestoreSubscriptionWithInAppReceiptAsync(cancellationToken);
            }

            return registerResult;
        }

        /// <summary>
        /// The restore only counts when a receipt was found and assigned; after that the data is
        /// synchronized again.
        /// </summary>
        internal async Task<OperationResult> RestoreSubscriptionWithInAppReceiptAsync(
            CancellationToken cancellationToken = default(CancellationToken))
        {
            var restorePurchasesInAppResult = await _billingRestore.RestoreAsync(true, cancellationToken);

            if (restorePurchasesInAppResult.FetchResult == PurchaseFetchResult.Fetched &&
                restorePurchasesInAppResult.AssignResult == AssignReceiptResult.NoError)
            {
                await _receiptManager.UpdateLocalReceipt(cancellationToken);
                await _syncProcess.Restart();

                return OperationResult.Successful;
            }

            return new OperationResult<ReceiptModel>(new List<string> { AppResource.RestorePurchaseError });
        }

        public async Task<OperationResult> LoginWithAuthToken(string authToken, string provider, bool shouldHookSubscriptionToAccount,
            CancellationToken cancellationToken = default)
        {
            // An unknown provider name signs in as the app's own accounts.
            var authenticationMode = Enum.TryParse(provider, true, out AuthenticationMode mode) ? mode : AuthenticationMode.Custom;
            var result = await _authenticationHandler.SignInWithAuthToken(authToken, authenticationMode, cancellationToken);

            return await CompleteLoginAsync(result, shouldHookSubscriptionToAccount, cancellationToken);
        }

        /// <summary>
        /// After a successful sign-in the profile is loaded (or registered) and, when asked, the
        /// store subscription is attached to the account; a failed restore does not undo the
        /// sign-in.
        /// </summary>
        private async Task<OperationResult> CompleteLoginAsync(OperationResult result, bool shouldHookSubscriptionToAccount, CancellationToken cancellationToken)
        {
            if (!result.IsSuccessful)
            {
                return result;
            }

            var loginContext = (result as OperationResult<LoginContext>)?.Model;
            var signupInfo = new SignupInfo
            {
                Email = loginContext?.Email,
                FirstName = loginContext?.FirstName,
                LastName = loginContext?.LastName,
                Mode = loginContext?.AuthenticationMode ?? AuthenticationMode.Custom
            };

            var registerResult = await RegisterProfileAsync(signupInfo, cancellationToken);
            if (!registerResult.IsSuccessful)
            {
                return registerResult;
            }

            await Mvx.IoCProvider.Resolve<ICryptoService>().InitUserKey(_userProfileManager.Profile?.UserId);

            if (shouldHookSubscriptionToAccount)
            {
                var restoreReceipt = await RestoreSubscriptionWithInAppReceiptAsync(cancellationToken);
                if (!restoreReceipt.IsSuccessful)
                {
                    _log.Warn("No subscription could be attached to the account");
                }
            }

            return result;
        }

        /// <summary>
        /// Loads the signed-in user's profile, creating it on the server first when there is none.
        /// </summary>
        private async Task<OperationResult> RegisterProfileAsync(ISignupInfo signupInfo, CancellationToken cancellationToken)
        {
            try
            {
                var exists = await _userProfileApi.Invoke2(f => f.CheckIfUserProfileExists(), maskCancelled: false);
                var registered = exists
                    ? await _userProfileManager.RefreshLocal(cancellationToken)
                    : await _userProfileManager.RegisterProfile(signupInfo, cancellationToken);

                return registered
                    ? OperationResult.Successful
                    : new OperationResult<LoginContext>(new List<string> { ErrorRegisterProfile });
            }
            catch (PlatformInvokeException e)
            {
                _log.Warn($"Trying to register profile failed: {e.Message}");
                return new OperationResult<LoginContext>(new List<string> { ErrorRegisterProfile });
            }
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
