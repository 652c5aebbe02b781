/*
 * Keeps an in-memory copy of the registered user's library, keyed by ResourceRef, and applies each
 * change made through the user profile API to it. Every public operation first awaits
 * EnsureLoaded, which starts one LoadLibrary call or shares the one already running, and which
 * yields false for an unregistered user. The cache is changed only after the server call succeeds,
 * and always under the shared static lock. A PlatformInvokeException is logged and reported as
 * false rather than thrown. Reset drops the cache, so the next operation loads the list again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Services.Library
{
    public class LibraryService : ILibraryService
    {
        /// <summary>
        /// Static, so one lock object is shared by every LibraryService instance, not one per
        /// service.
        /// </summary>
        private static readonly object _syncRoot = new object();
        private readonly IUserProfileManager _userProfileManager;
        private readonly IPlatformInvoke<IUserProfileApi> _userProfilePlatform;
        private readonly IMvxMessenger _messenger;
        private readonly IMvxLog _logger;

        /// <summary>
        /// Keyed by ResourceRef. It is null until filled and again after Reset, so the cache helpers
        /// below need it assigned first.
        /// </summary>
        private IDictionary<string, LinkModel> _libraryCache;
        /// <summary>
        /// True only after a LoadLibrary call succeeds; Reset sets it back to false, which makes
        /// EnsureLoaded load again.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// The load that is running now, or the last one that finished; concurrent callers of
        /// EnsureLoaded await this same task.
        /// </summary>
        private Task<bool> _loader;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LibraryService(IUserProfileManager userProfileManager, IPlatformInvoke<IUserProfileApi> userProfilePlatform, IMvxMessenger messenger)
        {
            _userProfileManager = userProfileManager;
            _userProfilePlatform = userProfilePlatform;
            _messenger = messenger;
            // The log provider must be registered before this service is constructed, or this line
            // fails.
            _logger = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<LibraryService>();
        }

        #region ILibraryService implementation

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> Add(IList<LinkModel> linkModel)
        {
            // EnsureLoaded gives false for a guest or a failed load, so nothing is sent to the
            // server in those cases.
            if (linkModel == null || linkModel.Count == 0 || !await EnsureLoaded())
                return false;

            try
            {
                // The server returns the items it actually added, and these are cached instead of
                // the input list.
                var added = await _userProfilePlatform.Invoke(a => a.LibraryAdd(linkModel));
                if (added == null)
                    return false;

                lock (_syncRoot)
                {
                    // Reset may have run while the call was awaited, so the cache can be null
                    // here; the add is then skipped.
                    if (_libraryCache != null)
                        AddToCache(added);
                }

                return true;
            }
            catch (PlatformInvokeException ex)
            {
                _logger.ErrorException("Adding to the library failed", ex);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> CheckIsInLibrary(LinkModel link)
        {
            if (link?.ResourceRef == null || !await EnsureLoaded())
                return false;

            lock (_syncRoot)
            {
                // Membership is decided by ResourceRef alone, and no server call is made.
                return _libraryCache != null && _libraryCache.ContainsKey(link.ResourceRef);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> FollowPlaylist(LinkModel link)
        {
            if (link?.ResourceRef == null || !await EnsureLoaded())
                return false;

            try
            {
                // The server returns a single followed entry, which is wrapped in an array so the
                // shared AddToCache can take it.
                var followed = await _userProfilePlatform.Invoke(a => a.PlaylistFollow(link.ResourceRef));
                if (followed == null)
                    return false;

                lock (_syncRoot)
                {
                    if (_libraryCache != null)
                        AddToCache(new[] { followed });
                }

                return true;
            }
            catch (PlatformInvokeException ex)
            {
                _logger.ErrorException("Following the playlist failed", ex);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> Remove(IList<LinkModel> items)
        {
            if (items == null || items.Count == 0 || !await EnsureLoaded())
                return false;

            try
            {
                var removed = await _userProfilePlatform.Invoke(a => a.LibraryRemove(items));
                // This API reports success as a bool, unlike the add calls, which return items.
                if (!removed)
                    return false;

                lock (_syncRoot)
                {
                    if (_libraryCache != null)
                        RemoveFromCache(items.Select(i => i.ResourceRef));
                }

                return true;
            }
            catch (PlatformInvokeException ex)
            {
                _logger.ErrorException("Removing from the library failed", ex);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> UnfollowPlaylist(LinkModel link)
        {
            if (link?.ResourceRef == null || !await EnsureLoaded())
                return false;

            try
            {
                var unfollowed = await _userProfilePlatform.Invoke(a => a.PlaylistUnfollow(link.ResourceRef));
                if (unfollowed == null)
                    return false;

                lock (_syncRoot)
                {
                    if (_libraryCache != null)
                        RemoveFromCache(new[] { link.ResourceRef });
                }

                return true;
            }
            catch (PlatformInvokeException ex)
            {
                _logger.ErrorException("Unfollowing the playlist failed", ex);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task AddToLocalCache(IList<LinkModel> linkModels)
        {
            // Unlike Add, an empty list is accepted; only the local cache changes and the server
            // is not called.
            if (linkModels == null || !await EnsureLoaded())
                return;

            lock (_syncRoot)
            {
                if (_libraryCache != null)
                    AddToCache(linkModels);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // Clearing before dropping the reference also empties the dictionary for anything else
            // still holding it. _loader is left as it is.
            _isInitialized = false;
            _libraryCache?.Clear();
            _libraryCache = null;
        }
        #endregion ILibraryService implementation

        /// <summary>
        /// Loads the user's library list once; concurrent callers share the same load. A guest has
        /// no library, so nothing is loaded for one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Task<bool> EnsureLoaded()
        {
            // Holding the lock makes checking the state and starting a load one step, so two
            // callers cannot start two loads.
            lock (_syncRoot)
            {
                if (_isInitialized)
                    return Task.FromResult(true);

                if (!_userProfileManager.IsRegistered)
                    return Task.FromResult(false);

                // A load that has finished means the earlier attempt failed or Reset ran since, so
                // a new load starts. For example, a failed first load leaves a completed task that
                // yields false, and the next call retries.
                if (_loader == null || _loader.IsCompleted)
                    _loader = LoadLibrary();

                return _loader;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> LoadLibrary()
        {
            try
            {
                // This await runs outside the lock, so other operations can go ahead while the
                // list is fetched.
                var items = await _userProfilePlatform.Invoke(a => a.LibraryList());
                lock (_syncRoot)
                {
                    // A fresh dictionary replaces any earlier one, so entries from a previous load
                    // are not kept.
                    _libraryCache = new Dictionary<string, LinkModel>();
                    if (items != null)
                        AddToCache(items);
                    _isInitialized = true;
                    return true;
                }
            }
            catch (PlatformInvokeException ex)
            {
                // _isInitialized stays false here, so the next EnsureLoaded starts a new attempt.
                _logger.ErrorException("Loading the library list failed", ex);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddToCache(IEnumerable<LinkModel> list)
        {
            // A later item with the same ResourceRef replaces the earlier one, so the last duplicate
            // wins.
            foreach (var item in list)
                _libraryCache[item.ResourceRef] = item;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveFromCache(IEnumerable<string> list)
        {
            // Ids not in the cache are skipped, since Remove just reports false for them.
            foreach (var item in list)
                _libraryCache.Remove(item);
        }
    }
}
