/*
 * Authentication contract that covers sign-in by credentials, receipt, social provider or auth
 * token, plus logout, token refresh and token storage. Each sign-in call takes a CancellationToken
 * and returns an OperationResult, and receipt login also yields SignupInfo. Credential and social
 * login receive an isSafeToTransferReceipt callback, which the implementation can await for a yes
 * or no answer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Security
{
    public interface IAuthenticationHandler
    {
        /// <summary>
        /// Login user to system
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="isSafeToTransferReceipt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<OperationResult> LoginWithCredentials(string username, string password, Func<Task<bool>> isSafeToTransferReceipt, CancellationToken cancellationToken);

        /// <summary>
        /// Signup user to system
        /// </summary>
        /// <param name="receiptModel"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<OperationResult<SignupInfo>> LoginWithReceipt(ReceiptModel receiptModel, CancellationToken cancellationToken);
        /// <summary>
        /// The AuthenticationMode picks the social provider, and the receipt callback works as it
        /// does in credential login.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<OperationResult> SocialLogin(AuthenticationMode authenticationMode, Func<Task<bool>> isSafeToTransferReceipt, CancellationToken cancellationToken);
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<OperationResult> SignInWithAuthToken(string authToken, AuthenticationMode authenticationMode, CancellationToken cancellationToken);
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<OperationResult> Logout();
        
        /// <summary>
        /// The token defaults to none, so callers may refresh without being able to cancel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task RefreshToken(CancellationToken cancellationToken = default);
        
        /// <summary>
        /// Persists the tokens held in a LoginContext.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task StoreTokens(LoginContext loginContext);
    }
}
