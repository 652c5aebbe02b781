using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Utils.Extensions;
using Wellevia.ClientApp.Core.ViewModels.Menu.Playlist.Dialogs;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.Shared;
using System;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;

namespace Wellevia.ClientApp.Core.ViewModels.Library
{
    public partial class LibraryPlaylistsViewModel : BaseLibraryViewModel
    {
        private readonly ILibraryPlaylistsProviderFactory _playlistsProviderFactory;
        private readonly ILibraryService _libraryService;
        private readonly IPlaylistService _playlistService;

        private ILibraryPlaylistsProvider _playlistsProvider;
        private IDataLoader _dataLoader;

        private PlaylistUpdateState _updateState;

        private string _entityId;
        private string _name;
        private bool _requiresRefresh;
        private bool _hasAnyItems;
        private CancellationTokenSource _cts;
        private MvxSubscriptionToken _playlistUpdateSubscription;
        private bool _isVisibleNewPlaylist;
        public IMvxAsyncCommand CreatePlaylistCommand { get; }

        public bool IsVisibleNewPlaylist
        {
            set => RaisePropertyChanged(ref _isVisibleNewPlaylist, value);
        }

        public string NoItemsLabel => _loc.Get("library_playlists_no_items");

        public bool HasAnyItems
        {
            set => RaisePropertyChanged(ref _hasAnyItems, value);
        }

        public override string TextHintResource => "search_library_playlists";

        public override void Prepare(NavLink link)
        {
            NavLink = link;
            _name = NavLink.Title;

            UpdateListHeader();
            _requestData = true;
        }

        protected override SortMenuType MenuType => SortMenuType.Playlist;

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            CheckCreatePlaylistButtonVisibility();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // The subscription is disposed every time, but the field is set to null and the
            // provider disposed only when the view is finishing.
            _playlistUpdateSubscription?.Dispose();
            if (!viewFinishing)
            {
                return;
            }

            _playlistUpdateSubscription = null;

            // Throws if ViewDestroy runs again after the provider has already been set to null.
            _playlistsProvider.Dispose();
            _playlistsProvider = null;
        }

        protected override void SaveModelState(IMvxBundle bundle)
        {
            bundle.Data[NavLinkKey] = JsonConvert.SerializeObject(NavLink);
        }

        protected override void ReloadModelState(IMvxBundle bundle)
        {
            var navLink = bundle.Data[NavLinkKey];
            NavLink = JsonConvert.DeserializeObject<NavLink>(navLink);
        }

        /// <summary>
        /// async void, so an exception thrown after an await is not returned to the messenger that
        /// called it.
        /// </summary>
        private async void HandlePlaylistUpdate(PlaylistUpdatedMessage obj)
        {
            switch (obj.Status)
            {
                case PlaylistUpdateStatus.Created:
                    // Clears the service's pending new entity before the playlists are added to
                    // the list.
                    _playlistService.NewEntity = null;
                    // The items are changed under the collection's reload lock, so this cannot
                    // interleave with a list reload.
                    await Items.ReloadWithLock(() => _playlistsProvider.TryAddPlaylists(obj.Playlists));
                    UpdateTitleCount();
                    break;
                case PlaylistUpdateStatus.RemoveItem:
                    var playlistUpdateState = new PlaylistUpdateState { IsDeleted = false };
                    foreach (var playlist in Items.Cast<PlaylistInfoViewModel>())
                    {
                        // Only the first playlist in the message is checked; the loop stops at the
                        // first list item that reports a change.
                        if (ItemDeletedFromOnePlaylist(playlist, obj.Playlists.FirstOrDefault(), ref playlistUpdateState))
                        {
                            break;
                        }
                    }

                    UpdateListAfterItemDeleted(playlistUpdateState);
                    break;
                case PlaylistUpdateStatus.RemoveLinks:
                    var updateState = new PlaylistUpdateState { IsDeleted = false };

                    // The message data is copied into lists once so that it is not enumerated
                    // again for every item.
                    var playlists = obj.Playlists.ToList();
                    var linkIds = obj.EntityChanges.Select(linkChange => linkChange.EntityId).ToList();

                    foreach (var playlist in Items.Cast<PlaylistInfoViewModel>())
                    {
                        if (!ItemDeletedFromPlaylists(playlist, playlists, linkIds, ref updateState))
                        {
                            continue;
                        }

                        // Marks the title count for refresh; the loop stops at the first playlist
                        // that reports a removal.
                        updateState.IsDeleted = true;
                        break;
                    }

                    UpdateListAfterItemDeleted(updateState);
                    break;
                case PlaylistUpdateStatus.FollowedArtists:
                    await CheckCreatePlaylistButtonVisibility();
                    break;
            }
        }

        private void UpdateListAfterItemDeleted(PlaylistUpdateState playlistUpdateState)
        {
            // The title count is refreshed only when something was removed from the list.
            if (playlistUpdateState.IsDeleted)
            {
                UpdateTitleCount();
            }

            // The user is told only when at least one item was removed; the notification task is
            // not awaited.
            if (playlistUpdateState.DeletedItemsCount > 0)
            {
                var notificationService = Mvx.IoCProvider.Resolve<INotificationService>();
                _ = notificationService.OnRemovedPlaylist(playlistUpdateState.DeletedItemsCount);
            }
        }

        private void UpdateTitleCount()
        {
            // The title uses ItemsCount, which a subclass may override, while the published
            // message uses the raw Items.Count; both equal the visible count unless ItemsCount is
            // overridden.
            var countForUpdate = Items.Count;
            _name = $"{_loc.Get("playlists")} ({ItemsCount})";
            // Other screens get the new count through the messenger, using the CountUpdate status.
            MessengerHub.Publish(new PlaylistUpdatedMessage(PlaylistUpdateStatus.CountUpdate) { Count = countForUpdate });
        }
    }
}
