using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.LibraryService.Events;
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
        /// Keyed by TargetId. It is null until filled and again after Reset, so the cache helpers
        /// below need it assigned first.
        /// </summary>
        private IDictionary<string, LinkModel> _libraryCache;
        private bool _isInitialized;
        private Task<bool> _loader;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LibraryService(IUserProfileManager userProfileManager, IPlatformInvoke<IUserProfileApi> userProfilePlatform, IMvxMessenger messenger)
        {
            _userProfileManager = userProfileManager;
            _userProfilePlatform = userProfilePlatform;
            _messenger = messenger;
            // ClientBootstrap.LogService must be set up before this service is constructed, or
            // this line fails.
            _logger = ClientBootstrap.LogService.GetLogFor<LibraryService>();
        }

        #region ILibraryService implementation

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

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddToCache(IEnumerable<LinkModel> list)
        {
            // A later item with the same TargetId replaces the earlier one, so the last duplicate
            // wins.
            foreach (var item in list)
                _libraryCache[item.TargetId] = item;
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
