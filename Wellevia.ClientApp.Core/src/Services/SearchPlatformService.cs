/*
 * Each public method builds a query object and hands a lambda to the inherited Invoke2, which
 * receives the ISearchApi given to the constructor and calls one search route. The constructor
 * passes that api and the cache service to PlatformInvoke unchanged. Paging rides on the
 * ContinuationToken taken from PageViewModel, which may be null.
 */
using IdentityModel.Client;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.Shared;
using Polly;
using System.Net.Http;
using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Services.Caching;
using Wellevia.Platform.Contracts.Search;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Handles Search Api calls
    /// </summary>
    public class SearchPlatformService : PlatformInvoke<ISearchApi>, ISearchPlatformService
    {
        public SearchPlatformService(ISearchApi api, IApiCacheService apiCacheService) : base(api, apiCacheService)
        {
        }

        public Task<List<ArtistProfileSearchViewModel>> FindAllArtists(string title, string artist, CancellationToken cancellationToken)
        {
            // Unlike FindAllPlaylists, this passes no continuation token and no groups, only title
            // and artist.
            var query = new TitleQuery(title, artist, null, null, null);
            return Invoke2(api => api.FindAllArtists(query, cancellationToken));
        }

        /// <summary>
        /// The find route answers editions, artists and playlists together; only its playlists are
        /// returned here.
        /// </summary>
        public async Task<PlaylistsSearchResult> FindAllPlaylists(string title, string artist, string filter, PageViewModel viewOptions, CancellationToken cancellationToken)
        {
            // A null or empty filter sends null groups instead of an array holding an empty
            // string; filter "X" sends ["X"].
            var groups = string.IsNullOrEmpty(filter) ? null : new[] { filter };
            var query = new TitleQuery(title, artist, viewOptions?.ContinuationToken, groups, null);
            // ConfigureAwait(false) lets the rest of this method resume without the captured
            // synchronization context.
            var result = await Invoke2(api => api.Find(query, cancellationToken)).ConfigureAwait(false);
            // A null result yields null here instead of throwing.
            return result?.Playlist;
        }

        public Task<ArtistSearchResult> SearchArtist(string searchTerm, PageViewModel viewOptions)
        {
            return Invoke2(api => api.SearchArtist(CreateQuery(searchTerm, viewOptions)));
        }

        public Task<EditionSearchResult> SearchEdition(string searchTerm, PageViewModel viewOptions)
        {
            return Invoke2(api => api.SearchEdition(CreateQuery(searchTerm, viewOptions)));
        }

        public Task<PlaylistsSearchResult> SearchPlaylist(string searchTerm, PageViewModel viewOptions)
        {
            return Invoke2(api => api.SearchPlaylist(CreateQuery(searchTerm, viewOptions)));
        }

        /// <summary>
        /// Shared by the three Search methods; a null viewOptions leaves ContinuationToken null.
        /// </summary>
        private static PageableQuery CreateQuery(string searchTerm, PageViewModel viewOptions)
        {
            return new PageableQuery
            {
                QueryStr = searchTerm,
                ContinuationToken = viewOptions?.ContinuationToken
            };
        }
    }
}
