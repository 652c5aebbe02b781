using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Identity;

namespace Wellevia.ClientApp.Core.ApiClient
{
    /// <summary>
    /// Wraps calls on TApi. Invoke takes an expression tree, Invoke2 a plain delegate. By default
    /// cancellation is masked and there is no retry.
    /// </summary>
    public interface IPlatformInvoke<TApi>
    {
        /// <summary>
        /// Invokes an Api call and handles all platform errors.
        /// </summary>
        /// <param name="action">The ApiClient Invoke action</param>
        /// <param name="maskCancelled">Will the cancellation exception be muted</param>
        /// <param name="withRetry">Will the action be retried</param>
        /// <typeparam name="TResult">The result type</typeparam>
        Task<TResult> Invoke<TResult>(Expression<Func<TApi, Task<TResult>>> action,
            bool maskCancelled = true,
            bool withRetry = false);

        /// <summary>
        /// Invokes an Api call and handles all platform errors.
        /// </summary>
        /// <param name="action">The ApiClient Invoke action</param>
        /// <param name="maskCancelled">Will the cancellation exception be muted</param>
        /// <param name="withRetry">Will the action be retried</param>
        /// <typeparam name="TResult">The result type</typeparam>
        Task<TResult> Invoke2<TResult>(Func<TApi, Task<TResult>> action,
            bool maskCancelled = true,
            bool withRetry = false);
    }
}
