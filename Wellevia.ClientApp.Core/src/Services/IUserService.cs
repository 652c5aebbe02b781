/*
 * Declares the ways to log in or sign up, all returning an operation result asynchronously: email
 * and password, an external provider, a receipt, or an auth token with its provider name.
 */
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Security;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IUserService
    {
        /// <summary>
        /// shouldHookSubscriptionToAccount is taken by email, external-provider and auth-token
        /// logins and by external signup; receipt login and email signup lack it.
        /// </summary>
        Task<OperationResult> LoginWithEmail(string email, string password, bool shouldHookSubscriptionToAccount, CancellationToken cancellationToken);

        Task<OperationResult> LoginWithExternalProvider(AuthenticationMode authenticationMode, bool shouldHookSubscriptionToAccount, CancellationToken cancellationToken = default);

        Task<OperationResult> LoginWithReceipt(ReceiptModel receiptModel, CancellationToken cancellationToken = default);

        /// <summary>
        /// Email signup takes shouldConvertAutoProfile instead; cancellation tokens are required
        /// here, for email login and for external signup, and optional for the other logins.
        /// </summary>
        Task<OperationResult> SignUpWithEmail(ISignupInfo signupInfo, bool shouldConvertAutoProfile, CancellationToken cancellationToken);

        Task<OperationResult> SignupWithExternalProvider(OnboardingModel onboardingModel, bool shouldHookSubscriptionToAccount, CancellationToken cancellationToken);

        Task<OperationResult> LoginWithAuthToken(string authToken, string provider, bool shouldHookSubscriptionToAccount, CancellationToken cancellationToken = default);
    }
}
