/*
 * Declares the Refit client for publishers: the publisher, one edition from its catalog, its
 * library and playlists, and a search over its editions. The library and playlists come whole or
 * paged, and no method declares an Authorization header.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Platform.Contracts.Search;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IPublisherApi
    {
        [Get("/v3/publisher/{id}")]
        Task<PublisherModel> Get(string id);

        [Get("/v3/publisher/{id}/catalog/{editionCatalogId}")]
        Task<EditionModel> GetEdition(string id, string editionCatalogId);

        /// <summary>
        /// filterOptions defaults to null, so callers may post without filters and get the whole
        /// list.
        /// </summary>
        [Post("/v3/publisher/{id}/library")]
        Task<IList<MusicItemModel>> GetLibrary(string id, [Body] FilterOptions filterOptions = null);

        [Post("/v3/publisher/{id}/librarypaged")]
        Task<PagedResultModel<MusicItemModel>> GetLibraryPaged(string id, [Body] PageViewModel viewOptions);

        [Get("/v3/publisher/{id}/playlists")]
        Task<IList<PlaylistModel>> GetPlaylists(string id);

        /// <summary>
        /// This is the only publisher call that takes a CancellationToken.
        /// </summary>
        [Post("/v3/publisher/{id}/playlistspaged")]
        Task<PagedResultModel<PlaylistModel>> GetPlaylistsPaged(string id, [Body] PageViewModel viewOptions, CancellationToken token);

        /// <summary>
        /// The search route sits under /v3/search, not /v3/publisher, and posts a PageableQuery.
        /// </summary>
        [Post("/v3/search/publisher/{id}/editions")]
        Task<PagedResultModel<MusicItemModel>> SearchPublisherEditions(string id,
            [Body] PageableQuery viewOptions);
    }
}
