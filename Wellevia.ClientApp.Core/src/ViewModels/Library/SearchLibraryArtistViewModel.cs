using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Search;

namespace Wellevia.ClientApp.Core.ViewModels.Library
{
    /// <summary>
    /// Artist search screen; results are fetched once and kept for local filtering by terms.
    /// </summary>
    public class SearchLibraryArtistViewModel : SearchLibraryViewModel
    {
        private readonly ILibraryService _libraryService;

        public SearchLibraryArtistViewModel(ISearchPlatformService searchPlatform, ILibraryService libraryService)
        {
            _searchPlatform = searchPlatform;
            _libraryService = libraryService;
        }

        protected override SortMenuType MenuType => SortMenuType.Artists;

        private SearchContext _searchContext;

        private List<ArtistProfileSearchViewModel> _cachedArtists;

        /// <summary>
        /// A search link for artists may carry a context whose terms name the artist looked for.
        /// </summary>
        public override void Prepare(NavLink link)
        {
            if (link is SearchArtistNavLink searchLink)
            {
                _searchContext = searchLink.Context;
            }

            base.Prepare(link);
        }

        public override async Task Populate()
        {
            await RunSafe(async () =>
            {
                // Without a context from the navigation link the plain artist context is used.
                var context = _searchContext ?? new SearchContext();
                var term = context.Terms.TryGetValue(SearchContext.Artist, out var artist) ? artist : _searchTerm;
                // The artists are fetched once; later search terms filter the kept list.
                _cachedArtists = _cachedArtists ?? (await _searchPlatform.SearchArtist(term, _viewOptions))?.Items ?? new List<ArtistProfileSearchViewModel>();
            });

            SetCachedData(_searchTerm);
        }

        /// <summary>
        /// A null or empty cache, or no terms, puts the full cached list into the list unfiltered.
        /// </summary>
        private void SetCachedData(string terms = null)
        {
            var artists = this._cachedArtists;
            if (_cachedArtists?.Count > 0 && !string.IsNullOrWhiteSpace(terms))
            {
                artists = _cachedArtists.Where(artist => artist.DisplayName?.IndexOf(terms.Trim(), StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            }

            AddPage(artists.Select(artist => new ArtistInfoViewModel(artist, NavigateToLink, _libraryService)), null);
        }
    }
}
