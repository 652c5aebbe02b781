using System;
using System.Net;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Services.Caching;
using Wellevia.ClientApp.Core.Services;
using Wellevia.Platform.Contracts;
using Polly;
using Refit;
using System.Linq.Expressions;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Polly.Fallback;
using Polly.CircuitBreaker;
using Polly.Wrap;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Implementation without queueing
    /// </summary>
    public partial class PlatformInvoke<TApi> : IPlatformInvoke<TApi>
    {
        #region shared fields

        /// <summary>
        /// Static, so it is shared by all PlatformInvoke instances for the same TApi; _syncRoot
        /// guards its setup.
        /// </summary>
        private static AsyncPolicy _retryPolicy;
        private static object _syncRoot = new object();

        #endregion

        private readonly TApi _api;
        /// <summary>
        /// Taken from the registered log provider; null when none is registered.
        /// </summary>
        private readonly IMvxLog _logger;
        private readonly IApiCacheService _apiCacheService;

        #region ctor
        public PlatformInvoke(TApi api, IApiCacheService apiCacheService)
        {
            _api = api;
            _apiCacheService = apiCacheService;
            if (Mvx.IoCProvider != null && Mvx.IoCProvider.TryResolve(out IMvxLogProvider logProvider))
                _logger = logProvider.GetLogFor<PlatformInvoke<TApi>>();
        }

        #endregion

        #region properties

        protected IMvxLog Log => _logger;

        #endregion

        #region members

        /// <summary>
        /// A method marked [ApiCache] is answered from the cache while its entry lives; every other
        /// call goes to the server through Invoke2.
        /// </summary>
        public async Task<TResult> Invoke<TResult>(Expression<Func<TApi, Task<TResult>>> action, bool maskCancelled = true, bool withRetry = false)
        {
            var cacheArgs = _apiCacheService.GetCacheArgsForRestMethod(action);
            if (cacheArgs.IsCacheable)
            {
                var cached = await _apiCacheService.GetCachedIfExists<TResult>(cacheArgs.CacheKey).ConfigureAwait(false);
                if (cached.IsPresent)
                    return cached.Payload;
            }

            var result = await Invoke2(action.Compile(), maskCancelled, withRetry).ConfigureAwait(false);
            if (cacheArgs.IsCacheable && result != null)
                await _apiCacheService.UpdateCached(cacheArgs.CacheKey, result, cacheArgs.ExpirationInterval).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Server replies that are errors become PlatformInvokeException with their status and
        /// body; failures with no reply become a local PlatformInvokeException. A cancelled call
        /// returns the default result when maskCancelled is set, and is rethrown otherwise.
        /// </summary>
        public async Task<TResult> Invoke2<TResult>(Func<TApi, Task<TResult>> action, bool maskCancelled = true, bool withRetry = false)
        {
            try
            {
                if (withRetry)
                    return await RetryPolicy.ExecuteAsync(() => action(_api)).ConfigureAwait(false);
                return await action(_api).ConfigureAwait(false);
            }
            catch (Exception ex) when (IsCancellation(ex))
            {
                if (!maskCancelled)
                    throw;
                Log?.Debug($"{typeof(TApi).Name} call cancelled");
                return default;
            }
            catch (ApiException ex)
            {
                Log?.Warn($"{typeof(TApi).Name} call failed: {(int)ex.StatusCode} {ex.ReasonPhrase}");
                var exception = new PlatformInvokeException(ex.Message, ex, ex.StatusCode, ex.Content, false, ReadOutput(ex.Content))
                {
                    RequestMessage = ex.RequestMessage
                };
                TryExtractErrors(ex, exception.Data);
                throw exception;
            }
            catch (Exception ex) when (ex is ApiRequestException || ex is HttpRequestException)
            {
                Log?.Warn($"{typeof(TApi).Name} call got no reply: {ex.Message}");
                throw new PlatformInvokeException(ex.Message, ex, null, null, true);
            }
        }

        /// <summary>
        /// Retries up to three times, waiting 0.5, 1 and 2 seconds, when the call got no reply or
        /// the server answered with a timeout, throttling or server error.
        /// </summary>
        private static AsyncPolicy RetryPolicy
        {
            get
            {
                lock (_syncRoot)
                {
                    return _retryPolicy ?? (_retryPolicy = Policy
                        .Handle<ApiException>(ex => IsTransient(ex.StatusCode))
                        .Or<ApiRequestException>(ex => !IsCancellation(ex))
                        .Or<HttpRequestException>()
                        .WaitAndRetryAsync(3, attempt => TimeSpan.FromMilliseconds(500 * Math.Pow(2, attempt - 1))));
                }
            }
        }

        private static bool IsTransient(HttpStatusCode statusCode)
        {
            return statusCode == HttpStatusCode.RequestTimeout || statusCode == (HttpStatusCode)429 || (int)statusCode >= 500;
        }

        private static bool IsCancellation(Exception ex)
        {
            return ex is OperationCanceledException || (ex is ApiRequestException && ex.InnerException is OperationCanceledException);
        }

        private static OutputModel ReadOutput(string content)
        {
            if (string.IsNullOrWhiteSpace(content))
                return null;
            try
            {
                return JToken.Parse(content) is JObject json && (json["errorCode"] != null || json["ErrorCode"] != null)
                    ? json.ToObject<OutputModel>()
                    : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Copies the error entries of the reply body into data: the "errors" map of a problem
        /// reply (field to messages), else the body's plain top-level values.
        /// </summary>
        private void TryExtractErrors(ApiException ex, System.Collections.IDictionary data)
        {
            if (string.IsNullOrWhiteSpace(ex.Content))
                return;
            try
            {
                if (!(JToken.Parse(ex.Content) is JObject json))
                    return;
                var errors = json["errors"] as JObject ?? json;
                foreach (var property in errors.Properties())
                {
                    if (property.Value is JArray messages)
                        data[property.Name] = string.Join(Environment.NewLine, messages.Values<string>());
                    else if (property.Value is JValue value)
                        data[property.Name] = value.ToString();
                }
            }
            catch (JsonException jsonException)
            {
                Log?.Debug($"Error body of {typeof(TApi).Name} call is not JSON: {jsonException.Message}");
            }
        }

        #endregion
    }
}
