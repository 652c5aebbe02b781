/*
 * Refit interface for the search endpoints: free-text search, paged per-type searches, title
 * lookups and the filter lists. The artist, edition and playlist searches each exist twice, with
 * and without a CancellationToken, and both forms post the same body to the same route, so the
 * choice only decides whether a caller can abort the request. No method here declares an
 * Authorization header.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Services.Caching;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Search;
using Wellevia.Platform.Contracts.Search.Filters;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface ISearchApi
    {
        /// <summary>
        /// The SimpleQuery parameter is sent as the body of the POST.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/search/all")]
        Task<AggregateSearchResult> SearchAll([Body] SimpleQuery query);

        /// <summary>
        /// Per-type searches post a PageableQuery body, so the caller's query object decides which
        /// page comes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/search/artist")]
        Task<ArtistSearchResult> SearchArtist([Body] PageableQuery query);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/search/edition")]
        Task<EditionSearchResult> SearchEdition([Body] PageableQuery query);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/search/playlist")]
        Task<PlaylistsSearchResult> SearchPlaylist([Body] PageableQuery query);

        /// <summary>
        /// Same route and body as SearchArtist; the token is passed to the HTTP send, so cancelling
        /// it aborts the pending request.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/search/artist")]
        Task<ArtistSearchResult> SearchArtistWithCancelation([Body] PageableQuery query, CancellationToken cancellationToken);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/search/edition")]
        Task<EditionSearchResult> SearchEditionWithCancelation([Body] PageableQuery query, CancellationToken cancellationToken);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/search/playlist")]
        Task<PlaylistsSearchResult> SearchPlaylistWithCancelation([Body] PageableQuery query, CancellationToken cancellationToken);

        /// <summary>
        /// Unlike SearchAll, this posts a TitleQuery and requires a token, though it returns the
        /// same AggregateSearchResult type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/search/find")]
        Task<AggregateSearchResult> Find([Body] TitleQuery query, CancellationToken cancellationToken);


        /// <summary>
        /// Search editions, playlists, composers and artists at the same time and return results
        /// </summary>
        /// <param name="top">Optional new API parameter</param>
        [MethodImpl(MethodImplOptions.NoInlining), Get("/v3/search/lookupartist")]
        Task<LookupResult> LookupArtist(string artist, int? top, CancellationToken cancellationToken);


        /// <summary>
        /// Return artists that contain the string in *any properties*
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), Post("/v3/search/findallartists")]
        Task<List<ArtistProfileSearchViewModel>> FindAllArtists([Body] TitleQuery query, CancellationToken cancellationToken);
        
        /// <summary>
        /// A GET that takes only a token, so the request carries no query; instruments and groups
        /// come from two separate calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), Get("/v3/search/filterinstruments")]
        Task<FilterInstrumentResult> GetAllFilterInstruments(CancellationToken cancellationToken);

        /// <summary>
        /// The ensembles (groups) a search can be narrowed to, kept apart from the instruments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), Get("/v3/search/filtergroups")]
        Task<FilterGroupsResult> GetAllFilterGroups(CancellationToken cancellationToken);

        /// <summary>
        /// Returns all existing presets symbols
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/search/presetSymbol")]
        Task<PagedResultModel<PresetSymbolSearchViewModel>> GetAllFilteredPresetSymbols([Body] PageableQuery query, CancellationToken cancellationToken);
    }
}
