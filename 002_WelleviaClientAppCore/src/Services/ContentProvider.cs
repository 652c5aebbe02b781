using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Infrastructure.Logging;
using Wellevia.ClientApp.Core.Models;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;
using Wellevia.Shared.FilterOptions.Filters;
using Wellevia.Shared.FilterOptionsV2;
using MvvmCross.Logging;
using Refit;
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Loads the application profile and content strips; concurrent requests for the same strip key
    /// are meant to share one task.
    /// </summary>
    public class ContentProvider : IContentProvider
    {
        static object _syncRoot = new object();
        readonly IMvxLog _log;
        readonly IApplicationProfileApi _applicationProfileApi;
        readonly IPlatformInvoke<IContentApi> _contentPlatform;
        readonly IUserProfileManager _userProfileManager;
        ApplicationProfileModel _applicationProfileModel;
        Task _profileRequestTask;
        /// <summary>
        /// Keyed by request so a second caller for the same strip can await the task already
        /// running instead of starting another.
        /// </summary>
        ConcurrentDictionary<string, Task<ContentStripModel>> _pendingRequests;
        DateTime? _lastFailedApiRequest;
        TimeSpan _retryApiPeriod;

        public ContentProvider
        (
            IApplicationProfileApi applicationProfileApi,
            IPlatformInvoke<IContentApi> contentPlatform,
            IUserProfileManager userProfileManager
        )
        {
            _contentPlatform = contentPlatform;
            _applicationProfileApi = applicationProfileApi;
            _userProfileManager = userProfileManager;
        }

        /// <summary>
        /// Loaded means a profile model is held; a failed load leaves this false.
        /// </summary>
        public bool IsApplicationProfileLoaded{ get{ return _applicationProfileModel != null; } }

        public void Reset()
        {
        }

        /// <summary>
        /// The API is called when no failure is recorded, or once the retry period has passed since
        /// the last failure; with a zero period it is always called.
        /// </summary>
        bool ShouldInvokeApi{ get{ return _lastFailedApiRequest.HasValue == false || DateTime.Now - _lastFailedApiRequest.Value >= _retryApiPeriod; } }


        static ContentProvider()
        {
            _syncRoot = new Object();
        }
    }
}
