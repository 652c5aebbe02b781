using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Helpers;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Search;

namespace Wellevia.ClientApp.Core.ViewModels.Library
{
    /// <summary>
    /// Artist search screen; results are fetched once and kept for local filtering by terms.
    /// </summary>
    public class SearchLibraryArtistViewModel : SearchLibraryViewModel
    {
        protected override SortMenuType MenuType => SortMenuType.SearchArtist;

        private SearchContext _searchContext;

        private List<ArtistProfileSearchViewModel> _cachedArtists;

        public override void Prepare(NavLink link)
        {
            // Only an explicitly unset sort is defaulted; a null Search or Sort yields null, not
            // false, and is left alone.
            if (SearchData.Search?.Sort?.HasValue == false)
            {
                SearchData.Search.Sort = ArtistSortOption.Relevance;
            }

            // When the link is a search link, the search context and terms come from it and the
            // base Prepare is skipped entirely.
            if (link.IsXOrNull<SearchNavLink>((parameter, search) =>
            {
                _searchContext = search.SearchParameters.Context;
                SearchData.Search.Filters = null;
                SearchData.Search.Terms = search.SearchParameters.Terms;
            }))
            {
                // Partial terms are attached only when there are main terms to extend.
                if (SearchData.Search.Terms.HasValue())
                {
                    SearchData.Search.AdditionalTerms = SearchData.CurrentPartialTerms;
                }

                // The callback clears Filters, so this always rebuilds them with deleted artists
                // excluded before the terms are applied.
                if (SearchData.Search.Filters == null)
                {
                    SearchData.Search.Filters = new ArtistSearchFilters
                    {
                        IncludeDeleted = false
                    };
                }

                SearchFilteringHelper.UpdateAllArtistFilters(SearchData.Search.Terms, SearchData.Search.Filters as ArtistSearchFilters);
                return;
            }

            base.Prepare(link);
        }

        public override async Task Populate()
        {
            await RunSafe(async () =>
            {
                // Without a context from the navigation link the plain artist context is used.
                var context = _searchContext ?? SearchContext.Artist;
                var term = SearchData.Search.Terms;
                // Terms are captured first, then the shared search state is cleared so later
                // screens start without these filters or terms.
                SearchData.Search.Filters = null;
                SearchData.Search.Terms = null;
                _cachedArtists = (await UserProfileManager.Search(context, term)).Artists.Documents;
            });
        }

        /// <summary>
        /// A null or empty cache, or no terms, puts the full cached list into the cache unfiltered.
        /// </summary>
        private void SetCachedData(string terms = null)
        {
            var artists = this._cachedArtists;
            if (_cachedArtists.HasAny() && terms.HasValue())
            {
                artists = SearchFilteringHelper.FilterSearchByTerms(_cachedArtists, terms);
            }

            this.SearchData.SetToCache(artists);
        }
    }
}
