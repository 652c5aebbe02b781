using System;
using System.Threading.Tasks;
using Polly;
using Wellevia.ClientApp.Core.Exceptions;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public static class PlatformInvokeRetryExtensions
    {
        /// <summary>
        /// Runs the call again, up to maxRetries times and the delay apart, while it fails on this
        /// side (no connection, time-out); a failure the server answered with is thrown at once.
        /// </summary>
        public static Task<TResult> SafeRetryAsync<TApi, TResult>(this IPlatformInvoke<TApi> invoker, int maxRetries, TimeSpan delay, Func<IPlatformInvoke<TApi>, Task<TResult>> action)
        {
            return Policy
                .Handle<PlatformInvokeException>(exception => exception.IsLocal)
                .WaitAndRetryAsync(maxRetries, attempt => delay)
                .ExecuteAsync(() => action(invoker));
        }
    }
}
