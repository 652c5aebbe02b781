/*
 * Supplies promo items, the list of content strips and single strips from the server. The
 * application profile is fetched once and cached. LoadApplicationProfile gives concurrent callers
 * the same running request under a static lock, and a failed request records its time so
 * ShouldInvokeApi can hold back new attempts. Single strips are not cached: concurrent requests
 * for one id share a task in _pendingRequests until it finishes. CreateFilter builds the filter
 * from the user's instruments for both kinds of request. Reset drops the cached profile, the
 * failure time and the pending strip requests.
 */
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;
using MvvmCross;
using MvvmCross.Logging;
using Refit;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Net.Http;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services
{
    public class ContentProvider : IContentProvider
    {
        /// <summary>
        /// Static, so all instances share one lock.
        /// </summary>
        static object _syncRoot = new object();
        readonly IMvxLog _log;
        readonly IApplicationProfileApi _applicationProfileApi;
        readonly IPlatformInvoke<IContentApi> _contentPlatform;
        readonly IUserProfileManager _userProfileManager;
        ApplicationProfileModel _applicationProfileModel;
        Task _profileRequestTask;
        ConcurrentDictionary<string, Task<ContentStripModel>> _pendingRequests;
        /// <summary>
        /// Null means the last profile request succeeded or none has failed yet.
        /// </summary>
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
            _pendingRequests = new ConcurrentDictionary<string, Task<ContentStripModel>>();
            _log = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor(typeof(ContentProvider));
        }

        public bool IsApplicationProfileLoaded{ get{ return _applicationProfileModel != null; } }

        public void Reset()
        {
            lock (_syncRoot)
            {
                _applicationProfileModel = null;
                _profileRequestTask = null;
                _lastFailedApiRequest = null;
                // Running strip tasks are not cancelled; callers already awaiting them still get
                // their results.
                _pendingRequests.Clear();
            }
        }

        public async Task<IList<StripItemModel>> GetPromo(CancellationToken cancellationToken)
        {
            // A failed or skipped load leaves the model null, so an empty list is returned instead
            // of an error. Only exceptions outside the caught kinds propagate.
            await LoadApplicationProfile(cancellationToken);

            return _applicationProfileModel?.Carousel?.Items ?? new List<StripItemModel>();
        }

        public async Task<IList<ContentStripLinkModel>> GetContentStrips(CancellationToken cancellationToken)
        {
            await LoadApplicationProfile(cancellationToken);

            return _applicationProfileModel?.ContentStrips ?? new List<ContentStripLinkModel>();
        }

        /// <summary>
        /// A second caller for a strip that is still loading gets the task already running.
        /// </summary>
        public async Task<ContentStripModel> GetContentStrip(string id)
        {
            // The filter is built when the request starts, from the user's instruments at that
            // moment.
            var request = _pendingRequests.GetOrAdd(id, key => _contentPlatform.Invoke(a => a.GetContentStrip(key, CreateFilter())));
            try
            {
                return await request;
            }
            finally
            {
                // Removed whether the request succeeded or failed, so a failure is not cached and
                // the next call asks the server again.
                _pendingRequests.TryRemove(id, out _);
            }
        }

        /// <summary>
        /// Loads the profile once; concurrent callers share the running request.
        /// </summary>
        Task LoadApplicationProfile(CancellationToken cancellationToken)
        {
            lock (_syncRoot)
            {
                // Once a profile is loaded, no request is made until Reset.
                if (_applicationProfileModel != null)
                    return Task.CompletedTask;

                // A completed task with no model means the last attempt failed. Only then, or
                // before any attempt, is a new request considered.
                if (_profileRequestTask == null || _profileRequestTask.IsCompleted)
                {
                    // Callers get a completed task and find no profile, so they return empty
                    // lists.
                    if (ShouldInvokeApi == false)
                        return Task.CompletedTask;

                    // The first caller's token drives the shared request; cancelling it ends the
                    // request for every caller sharing it and is recorded as a failure.
                    _profileRequestTask = RequestApplicationProfile(cancellationToken);
                }

                return _profileRequestTask;
            }
        }

        async Task RequestApplicationProfile(CancellationToken cancellationToken)
        {
            try
            {
                var filter = CreateFilter();
                // Without a filter the overload that takes none is called.
                var profile = filter == null
                    ? await _applicationProfileApi.GetApplicationProfile(cancellationToken)
                    : await _applicationProfileApi.GetApplicationProfile(filter, cancellationToken);

                _applicationProfileModel = profile;
                _lastFailedApiRequest = null;
            }
            catch (Exception ex) when (ex is ApiException || ex is HttpRequestException || ex is OperationCanceledException)
            {
                // This timestamp starts the wait that ShouldInvokeApi measures.
                _lastFailedApiRequest = DateTime.Now;
                _log.Error(ex, "Failed to load the application profile");
            }
        }

        /// <summary>
        /// The user's instruments filter the profile and the strips; without instruments there is
        /// no filter.
        /// </summary>
        FilterOptionsV2 CreateFilter()
        {
            var instruments = _userProfileManager?.Profile?.Instruments;
            // No profile, no instruments or an empty list all mean no filter.
            if (instruments == null || instruments.Count == 0)
                return null;

            // Instruments without a Uic are dropped; if all of them lack one, the filter holds an
            // empty array rather than being null.
            return new FilterOptionsV2
            {
                Filters = instruments
                    .Where(i => !string.IsNullOrEmpty(i.Uic))
                    .Select(i => new FilterOptionsV2.Filter { Uic = i.Uic, DifficultyLevel = i.Level })
                    .ToArray()
            };
        }

        /// <summary>
        /// True when no failure is recorded, or when at least _retryApiPeriod has passed since the
        /// last failure.
        /// </summary>
        bool ShouldInvokeApi{ get{ return _lastFailedApiRequest.HasValue == false || DateTime.Now - _lastFailedApiRequest.Value >= _retryApiPeriod; } }


        static ContentProvider()
        {
            _syncRoot = new Object();
        }
    }
}
