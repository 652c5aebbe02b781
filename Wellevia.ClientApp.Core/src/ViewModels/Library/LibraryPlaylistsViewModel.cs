/*
 * Lists an owner's playlists page by page and keeps the list in step with playlist changes
 * announced on the messenger. GetItems asks a provider picked by link type and cancels any earlier
 * load's token, so a superseded load appends nothing. The PlaylistUpdatedMessage subscription made
 * in the constructor reloads the list after a create, removes the entry of a removed playlist or
 * link, and rechecks whether the create button shows. Each count change renames the title and
 * publishes the new count. ViewDestroy ends the subscription and, when the view is finishing,
 * disposes the provider.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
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
        /// <summary>
        /// Belongs to the newest GetItems call; cancelling it tells an older call to drop its page.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// Kept so ViewDestroy can dispose the subscription.
        /// </summary>
        private MvxSubscriptionToken _playlistUpdateSubscription;
        private bool _isVisibleNewPlaylist;
        public IMvxAsyncCommand CreatePlaylistCommand { get; }

        public LibraryPlaylistsViewModel(ILibraryPlaylistsProviderFactory playlistsProviderFactory, ILibraryService libraryService, IPlaylistService playlistService)
        {
            _playlistsProviderFactory = playlistsProviderFactory;
            _libraryService = libraryService;
            _playlistService = playlistService;

            CreatePlaylistCommand = new MvxAsyncCommand(CreatePlaylist);
            // Messages arrive in HandlePlaylistUpdate until ViewDestroy disposes this
            // subscription.
            _playlistUpdateSubscription = _messenger.Subscribe<PlaylistUpdatedMessage>(HandlePlaylistUpdate);
        }

        public bool IsVisibleNewPlaylist
        {
            get => _isVisibleNewPlaylist;
            set => SetProperty(ref _isVisibleNewPlaylist, value);
        }

        public string NoItemsLabel => Localization.Default.GetText("library_playlists_no_items");

        public bool HasAnyItems
        {
            get => _hasAnyItems;
            set => SetProperty(ref _hasAnyItems, value);
        }

        public override string TextHintResource => "search_library_playlists";

        public override void Prepare(NavLink link)
        {
            NavLink = link;
            _name = NavLink.Title;
            // Chosen from the link type here; GetItems asks the factory again whenever this field
            // is null.
            _playlistsProvider = _playlistsProviderFactory.Get(NavLink.LinkType);

            UpdateListHeader();
            _requestData = true;
        }

        protected override SortMenuType MenuType => SortMenuType.Playlists;

        /// <summary>
        /// Fetches the next page of the owner's playlists and appends it; a newer load cancels an
        /// older one.
        /// </summary>
        protected override async Task GetItems()
        {
            // The previous load's source is cancelled before this call's source is made, so only
            // the latest call holds an uncancelled token.
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            var token = _cts.Token;

            _entityId = NavLink?.Id?.ToString();
            _playlistsProvider = _playlistsProvider ?? _playlistsProviderFactory.Get(NavLink?.LinkType ?? LinkType.User);

            var page = await _playlistsProvider.GetLibraryPlaylistsItems(_entityId, _viewOptions, token);
            // If a newer call cancelled this one while it waited, returning here keeps this page
            // out of Items and leaves the continuation token unchanged.
            if (token.IsCancellationRequested)
            {
                return;
            }

            Items.AddRange((page?.Items ?? new List<PlaylistModel>())
                .Select(playlist => new PlaylistInfoViewModel(playlist, NavigateToLink, _libraryService)));

            _viewOptions.ContinuationToken = page?.ContinuationToken;
            // A non-empty token keeps paging open unless LoadAllItems is set.
            _requestData = !LoadAllItems && !string.IsNullOrEmpty(page?.ContinuationToken);
            HasAnyItems = Items.Count > 0;
            UpdateTitleCount();
        }

        /// <summary>
        /// Creates a playlist through the popup; the service's Created message lists the owner's
        /// playlists again with it.
        /// </summary>
        private Task CreatePlaylist()
        {
            return _playlistService.CreatePlaylist();
        }

        /// <summary>
        /// A list entry of the removed playlist leaves the list and counts as one deleted item.
        /// </summary>
        private bool ItemDeletedFromOnePlaylist(PlaylistInfoViewModel playlist, PlaylistModel removed, ref PlaylistUpdateState playlistUpdateState)
        {
            // Entries match on the removed playlist's PlaylistRef, or on its Id when PlaylistRef
            // is null. A removed playlist with PlaylistRef "p1" removes the entry whose ItemId is
            // "p1", whatever its Id.
            if (removed == null || playlist.ItemId != (removed.PlaylistRef ?? removed.Id))
            {
                return false;
            }

            // Returning true right after Remove lets the caller break out before enumerating the
            // changed collection further.
            Items.Remove(playlist);
            playlistUpdateState.IsDeleted = true;
            playlistUpdateState.DeletedItemsCount++;
            return true;
        }

        /// <summary>
        /// A list entry whose playlist is among the removed playlists or links leaves the list.
        /// </summary>
        private bool ItemDeletedFromPlaylists(PlaylistInfoViewModel playlist, IList<PlaylistModel> playlists, IList<string> linkIds, ref PlaylistUpdateState playlistUpdateState)
        {
            // An entry goes when its ItemId is one of the changed links' ResourceRef values, or
            // when it matches a removed playlist by PlaylistRef (or Id if PlaylistRef is null).
            if (!linkIds.Contains(playlist.ItemId) && !playlists.Any(removed => playlist.ItemId == (removed.PlaylistRef ?? removed.Id)))
            {
                return false;
            }

            Items.Remove(playlist);
            // Unlike the single-playlist case, the caller sets IsDeleted here.
            playlistUpdateState.DeletedItemsCount++;
            return true;
        }

        /// <summary>
        /// Only the signed-in user may add playlists, and only to their own list.
        /// </summary>
        private Task CheckCreatePlaylistButtonVisibility()
        {
            // Example: with the profile user id "u7", only a User link whose Id prints as "u7"
            // shows the button; a missing profile hides it.
            var userId = Mvx.IoCProvider.Resolve<IUserProfileManager>().Profile?.UserId;
            IsVisibleNewPlaylist = NavLink?.LinkType == LinkType.User && userId != null && Equals(NavLink.Id?.ToString(), userId);
            // Returns a finished task so the messenger handler can await it.
            return Task.CompletedTask;
        }

        private void UpdateListHeader()
        {
            // Shows just the name until UpdateTitleCount adds a count.
            Title = _name;
            RaisePropertyChanged(nameof(NoItemsLabel));
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // The returned task is not awaited, since the check completes synchronously.
            CheckCreatePlaylistButtonVisibility();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // The subscription ends on every destroy. Only a finishing view also clears the field
            // and disposes the provider, whose null field then makes GetItems ask the factory
            // again.
            _playlistUpdateSubscription?.Dispose();
            if (!viewFinishing)
            {
                return;
            }

            _playlistUpdateSubscription = null;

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
        /// Called by the messenger; because it is async void, nothing awaits it.
        /// </summary>
        private async void HandlePlaylistUpdate(PlaylistUpdatedMessage obj)
        {
            switch (obj.Status)
            {
                case PlaylistUpdateStatus.Created:
                    _playlistService.NewEntity = null;
                    // The list is loaded again under the list's load lock, so this cannot
                    // interleave with another load.
                    await FilterBySearchTerm(CancellationToken.None);
                    // Runs after the reload so the published count covers the reloaded list.
                    UpdateTitleCount();
                    break;
                case PlaylistUpdateStatus.RemoveItem:
                    // Only the first playlist in the message is checked, and the loop stops at the
                    // first entry it removes.
                    var playlistUpdateState = new PlaylistUpdateState { IsDeleted = false };
                    foreach (var playlist in Items.Cast<PlaylistInfoViewModel>())
                    {
                        if (ItemDeletedFromOnePlaylist(playlist, obj.Playlists.FirstOrDefault(), ref playlistUpdateState))
                        {
                            break;
                        }
                    }

                    UpdateListAfterItemDeleted(playlistUpdateState);
                    break;
                case PlaylistUpdateStatus.RemoveLinks:
                    var updateState = new PlaylistUpdateState { IsDeleted = false };

                    var playlists = obj.Playlists.ToList();
                    // Ids of the changed links, compared with each entry's ItemId.
                    var linkIds = obj.EntityChanges.Select(linkChange => linkChange.ResourceRef).ToList();

                    foreach (var playlist in Items.Cast<PlaylistInfoViewModel>())
                    {
                        if (!ItemDeletedFromPlaylists(playlist, playlists, linkIds, ref updateState))
                        {
                            continue;
                        }

                        // Setting IsDeleted makes UpdateListAfterItemDeleted refresh the empty
                        // state and the title.
                        updateState.IsDeleted = true;
                        break;
                    }

                    UpdateListAfterItemDeleted(updateState);
                    break;
                case PlaylistUpdateStatus.FollowedArtists:
                    // Only the create button is rechecked; the list stays as loaded.
                    await CheckCreatePlaylistButtonVisibility();
                    break;
            }
        }

        private void UpdateListAfterItemDeleted(PlaylistUpdateState playlistUpdateState)
        {
            // Example: one removed entry gives IsDeleted true and DeletedItemsCount 1, so the
            // empty flag and title are refreshed and the notice shows the removed text followed by
            // "(1)".
            if (playlistUpdateState.IsDeleted)
            {
                HasAnyItems = Items.Count > 0;
                UpdateTitleCount();
            }

            if (playlistUpdateState.DeletedItemsCount > 0)
            {
                var notificationService = Mvx.IoCProvider.Resolve<IDialogService>();
                // The notice is not awaited; the discard lets the handler finish while it shows.
                _ = notificationService.ShowAsync($"{AppResource.RemovedSuccessfully} ({playlistUpdateState.DeletedItemsCount})", AppResource.Playlists, AppResource.Ok);
            }
        }

        private void UpdateTitleCount()
        {
            var countForUpdate = Items.Count;
            // Replaces the name taken from NavLink with the localized "Playlists" text and the
            // count. For example, 5 entries append " (5)", and later title updates reuse this
            // text.
            _name = $"{Localization.Default.GetText("Playlists")} ({ItemsCount})";
            Title = _name;
            // Publishes the count to other listeners; HandlePlaylistUpdate has no CountUpdate
            // case, so this view model's own subscription ignores it.
            _messenger.Publish(new PlaylistUpdatedMessage(PlaylistUpdateStatus.CountUpdate) { Count = countForUpdate });
        }
    }
}
