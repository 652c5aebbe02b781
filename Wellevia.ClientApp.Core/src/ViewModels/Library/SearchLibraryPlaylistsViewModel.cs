/*
 * Lists playlists through the platform search and lets the user create a new one from the same
 * screen. Prepare turns on the new-playlist button after the base setup. Populate fetches a page
 * into the shared list. After a successful creation, CreatePlaylist clears the sort and calls the
 * base FilterBySearchTerm.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Search;

namespace Wellevia.ClientApp.Core.ViewModels.Library
{
    public class SearchLibraryPlaylistsViewModel : SearchLibraryViewModel
    {
        private readonly ILibraryService _libraryService;
        private readonly IPlaylistService _playlistService;

        /// <summary>
        /// Bound by the view to start playlist creation; it wraps CreatePlaylist.
        /// </summary>
        public IMvxAsyncCommand CreatePlaylistCommand { get; }

        public SearchLibraryPlaylistsViewModel(ISearchPlatformService searchPlatform, ILibraryService libraryService, IPlaylistService playlistService)
        {
            _searchPlatform = searchPlatform;
            _libraryService = libraryService;
            _playlistService = playlistService;

            CreatePlaylistCommand = new MvxAsyncCommand(CreatePlaylist);
        }

        protected override SortMenuType MenuType => SortMenuType.Playlists;

        public override void Prepare(NavLink link)
        {
            base.Prepare(link);
            // Set after base.Prepare, so this screen shows the create button while the other
            // search lists leave the flag at its default.
            IsVisibleNewPlaylist = true;
        }

        private async Task CreatePlaylist()
        {
            // The second tuple element is ignored. A false result returns at once, leaving both
            // the list and its sort as they were.
            var (result, _) = await _playlistService.CreatePlaylist();

            if (result == false)
            {
                return;
            }

            // resetting the sort
            _viewOptions.SortField = null;

            // Runs with CancellationToken.None, so this refilter has no caller-side cancellation.
            await FilterBySearchTerm(CancellationToken.None);
        }

        public override async Task Populate()
        {
            await RunSafe(async () =>
            {
                // The term argument is null here. The search text reaches the platform only
                // through _viewOptions.Filter, which the base Prepare copies from the link.
                var searchResult = await _searchPlatform.SearchPlaylist(null, _viewOptions);

                SetCachedData(searchResult);
            });
        }

        /// <summary>
        /// Lists the found playlists and keeps the page's continuation token.
        /// </summary>
        private void SetCachedData(PlaylistsSearchResult searchResult)
        {
            // Null results or null items append nothing and store a null token, which stops
            // further paging in AddPage.
            AddPage(searchResult?.Items?.Select(item => new PlaylistInfoViewModel(item, NavigateToLink, _libraryService)) ?? Enumerable.Empty<BaseItemViewModel>(),
                searchResult?.ContinuationToken);
        }
    }
}
