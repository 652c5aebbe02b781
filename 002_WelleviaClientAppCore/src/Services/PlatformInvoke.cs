using FFImageLoading.Helpers;
using MvvmCross;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Wellevia.Analytics;
using Wellevia.Analytics.Models.Errors;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Services.Caching;
using Wellevia.ClientApp.Core.ViewModels;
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
        private static Policy _retryPolicy;
        private static object _syncRoot = new object();

        #endregion

        private readonly TApi _api;
        /// <summary>
        /// This field is never assigned in the constructor, so Log returns null unless another part
        /// of the partial class sets it.
        /// </summary>
        private readonly IMvxLog _logger;
        private readonly IApiCacheService _apiCacheService;

        #region ctor
        public PlatformInvoke(TApi api, IApiCacheService apiCacheService)
        {
            _api = api;
            _apiCacheService = apiCacheService;
        }

        #endregion

        #region properties

        protected IMvxLog Log => _logger;

        #endregion

        #region members

        private void TryExtractErrors(ApiException ex, System.Collections.IDictionary data)
        {
        }

        #endregion
    }
}
