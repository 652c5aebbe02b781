/*
 * Runs a popup that lists the signed-in user's playlists and adds one item, taken from Link, to
 * the playlist the user picks or to a new playlist. Prepare starts a single load of up to 200
 * playlists. The load keeps the playlists owned by the user or with no owner, and wraps each in a
 * PlaylistInfoViewModel whose pick handler is AddToPlaylist. A pick or a successful create settles
 * the base popup's CompletionSource with the outcome, and Cancel settles it with false. Link has
 * to be set before a pick or create; otherwise the add is skipped, or the new playlist gets no
 * item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Enums;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ViewModels.Playlist
{
    public class AddToPlaylistPopupViewModel : BasePopupViewModel
    {
        private const string DefaultSortField = "UpdatedAt";

        private readonly IPlatformInvoke<IUserProfileApi> _userProfilePlatform; 
        private readonly IPlatformInvoke<IPlaylistApi> _playlistPlatform;
        private readonly IPlaylistService _playlistService;
        private readonly ILibraryService _libraryService;
        /// <summary>
        /// Replaced as a whole on each load rather than changed in place, so views learn of a new
        /// list only through the property-changed events raised after the load.
        /// </summary>
        MvxObservableCollection<PlaylistInfoViewModel> _playlists;

        private string _userId;
        /// <summary>
        /// Set once under _syncRoot, so RequestData fetches at most once per instance.
        /// </summary>
        private bool _isRequested;
        private object _syncRoot = new object();
        private bool _isPlaylistListEmpty;
        private LinkModel _link;

        public AddToPlaylistPopupViewModel(
            IPlatformInvoke<IUserProfileApi> userProfilePlatform,
            IPlatformInvoke<IPlaylistApi> playlistPlatform,
            IPlaylistService playlistService,
            ILibraryService libraryService)
        {
            _userProfilePlatform = userProfilePlatform;
            _playlistPlatform = playlistPlatform;
            _playlistService = playlistService;
            _libraryService = libraryService;
            CreatePlaylistCommand = new MvxAsyncCommand(async () =>
            {
                // The new playlist is created with the item already in it, which ends this popup.
                var (isSuccessful, _) = await _playlistService.CreatePlaylist(items: ItemsToAdd());
                if (isSuccessful)
                {
                    Complete(true);
                }
            });
            // The X ends the popup with nothing added.
            CancelCommand = new MvxCommand(() => Complete(false));
            PlaylistListEmptyLabelText = Localization.Default.GetText("CreatePlaylist_EmptyList"); 
        }

        /// <summary>
        /// RequestData is not awaited, so Playlists stays null until its request returns.
        /// </summary>
        public override void Prepare(NavLink parameter)
        {
            base.Prepare(parameter);
            RequestData();
        }

        /// <summary>
        /// Adds the item to the picked playlist and ends the popup with the outcome.
        /// </summary>
        private async Task AddToPlaylist(NavLink playlistLink)
        {
            var playlistId = playlistLink?.Id?.ToString();
            // Returns without settling the popup, so it stays open.
            if (playlistId == null || _link == null)
            {
                return;
            }

            var isAdded = await _playlistPlatform.Invoke(api => api.PlaylistAdd(playlistId, ItemsToAdd()));
            Complete(isAdded);
        }

        /// <summary>
        /// Gives a one-entry list copying LinkType, ResourceRef and ResourceOwnerRef from Link, or
        /// an empty list when Link is null.
        /// </summary>
        private IList<PlaylistItemLinkModel> ItemsToAdd()
        {
            return _link == null
                ? new List<PlaylistItemLinkModel>()
                : new List<PlaylistItemLinkModel>
                {
                    new PlaylistItemLinkModel { LinkType = _link.LinkType, ResourceRef = _link.ResourceRef, ResourceOwnerRef = _link.ResourceOwnerRef }
                };
        }

        private void Complete(bool isSuccessful)
        {
            // TrySetResult lets only the first outcome count, and later calls are ignored. When
            // there is no source, nothing happens.
            CompletionSource?.TrySetResult(isSuccessful);
        }

        public IList<PlaylistInfoViewModel> Playlists
        {
            get { return _playlists; }
        }

        public bool IsPlaylistListEmpty
        {
            get => _isPlaylistListEmpty;
            set => SetProperty(ref _isPlaylistListEmpty, value);
        } 
        public string PlaylistListEmptyLabelText { get; }

        public IMvxAsyncCommand CreatePlaylistCommand { get; }

        private void PopulatePlaylists(PagedResultModel<PlaylistModel> publisherPlaylists)
        {
            var result = publisherPlaylists.Items;
            // Only the user's own playlists take new items.
            var resultWithoutDefaultPlaylist = (result ?? new List<PlaylistModel>()).Where(playlist => playlist.OwnerProfileRef == null || playlist.OwnerProfileRef == _userId).ToList();
            _playlists = new MvxObservableCollection<PlaylistInfoViewModel>(resultWithoutDefaultPlaylist.Select(y => new PlaylistInfoViewModel(y, AddToPlaylist, _libraryService)).ToList());
            IsPlaylistListEmpty = _playlists.Count == 0; 
        }

        private async void RequestData()
        {
            if (_isRequested)
                return; 

            bool shouldRequestData = false;
            // The first check skips the lock once loaded. This one, under the lock, makes the
            // check-and-set atomic so two callers cannot both fetch.
            lock (_syncRoot)
            {
                if (!_isRequested)  
                {
                    _isRequested = true; 
                    shouldRequestData = true;
                }
            }

            if(!shouldRequestData)
                return;
            
            _userId = Mvx.IoCProvider.Resolve<IUserProfileManager>().Profile?.UserId;
            // Only the first page is asked for, sorted by DefaultSortField ascending, and no
            // further pages are requested, so at most 200 playlists are listed.
            var viewOptions = new PageViewModel()
            {
                ContinuationToken = null,
                PageSize = 200,
                SortField = DefaultSortField,
                SortOrder = SortDirectionModel.Asc
            };

            try
            {
                var response = await _userProfilePlatform.Invoke(x => x.GetPlaylistsPaged(_userId, viewOptions));
                PopulatePlaylists(response);
                RaisePropertyChanged(() => Playlists);
                RaisePropertyChanged(() => CreatePlaylistCommand);

            }
            catch (PlatformInvokeException ex)
            {
                // An unavailable list shows the empty state.
                _playlists = new MvxObservableCollection<PlaylistInfoViewModel>();
                IsPlaylistListEmpty = true;
                RaisePropertyChanged(() => Playlists);
            }
        }

        /// <summary>
        /// ItemsToAdd reads this when an item is added or a playlist is created, so set it before
        /// either.
        /// </summary>
        public LinkModel Link { get => _link; set => _link = value; }
    }
}
