using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Helpers;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Search;

namespace Wellevia.ClientApp.Core.ViewModels.Library
{
    /// <summary>
    /// Playlist search screen that also offers creating a new playlist.
    /// </summary>
    public class SearchLibraryPlaylistsViewModel : SearchLibraryViewModel
    {
        private readonly ILibraryService _libraryService;
        private readonly IPlaylistService _playlistService;

        public IMvxAsyncCommand CreatePlaylistCommand { get; }

        private SearchContext _searchContext;

        protected override SortMenuType MenuType => SortMenuType.SearchPlaylists;

        /// <summary>
        /// The new-playlist button is shown only after base preparation has set up the search
        /// state.
        /// </summary>
        public override void Prepare(NavLink link)
        {
            base.Prepare(link);
            IsVisibleNewPlaylist = true;
        }

        /// <summary>
        /// A declined or failed creation returns without reloading.
        /// </summary>
        private async Task CreatePlaylist()
        {
            var result = await _playlistService.AskToCreatePlaylist();

            if (result == false)
            {
                return;
            }

            // resetting the sort
            RequestData.Search.Sort = PlaylistsSortOption.RecentlyUpdated;

            // The list is refetched so the new playlist shows up under the reset sort.
            await Populate();
        }

        public override async Task Populate()
        {
            await RunSafe(async () =>
            {
                // Falls back to the playlist context; no terms are sent, so all playlists are
                // listed.
                var context = _searchContext ?? SearchContext.Playlist;
                var searchResult = await UserProfileManager.Search(context, null);

                SetCachedData(searchResult);
            });
        }
    }
}
