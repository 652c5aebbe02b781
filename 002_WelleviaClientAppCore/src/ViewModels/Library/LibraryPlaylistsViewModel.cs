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
        private CancellationTokenSource _cts;
        private MvxSubscriptionToken _playlistUpdateSubscription;
        private bool _isVisibleNewPlaylist;
        public IMvxAsyncCommand CreatePlaylistCommand { get; }

        public LibraryPlaylistsViewModel(ILibraryPlaylistsProviderFactory playlistsProviderFactory, ILibraryService libraryService, IPlaylistService playlistService)
        {
            _playlistsProviderFactory = playlistsProviderFactory;
            _libraryService = libraryService;
            _playlistService = playlistService;

            CreatePlaylistCommand = new MvxAsyncCommand(CreatePlaylist);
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
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            var token = _cts.Token;

            _entityId = NavLink?.Id?.ToString();
            _playlistsProvider = _playlistsProvider ?? _playlistsProviderFactory.Get(NavLink?.LinkType ?? LinkType.User);

            var page = await _playlistsProvider.GetLibraryPlaylistsItems(_entityId, _viewOptions, token);
            if (token.IsCancellationRequested)
            {
                return;
            }

            Items.AddRange((page?.Items ?? new List<PlaylistModel>())
                .Select(playlist => new PlaylistInfoViewModel(playlist, NavigateToLink, _libraryService)));

            _viewOptions.ContinuationToken = page?.ContinuationToken;
            _requestData = !LoadAllItems && !string.IsNullOrEmpty(page?.ContinuationToken);
            HasAnyItems = Items.Count > 0;
            UpdateTitleCount();
        }

        /// <summary>
        /// Creates a playlist through the popup and lists the owner's playlists again with it.
        /// </summary>
        private async Task CreatePlaylist()
        {
            var (isSuccessful, _) = await _playlistService.CreatePlaylist();
            if (isSuccessful)
            {
                await FilterBySearchTerm(CancellationToken.None);
            }
        }

        /// <summary>
        /// Only the signed-in user may add playlists, and only to their own list.
        /// </summary>
        private Task CheckCreatePlaylistButtonVisibility()
        {
            var userId = Mvx.IoCProvider.Resolve<IUserProfileManager>().Profile?.UserId;
            IsVisibleNewPlaylist = NavLink?.LinkType == LinkType.User && userId != null && Equals(NavLink.Id?.ToString(), userId);
            return Task.CompletedTask;
        }

        private void UpdateListHeader()
        {
            Title = _name;
            RaisePropertyChanged(nameof(NoItemsLabel));
        }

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

        private void UpdateTitleCount()
        {
            // The title uses ItemsCount, which a subclass may override.
            _name = $"{Localization.Default.GetText("Playlists")} ({ItemsCount})";
            Title = _name;
        }
    }
}
