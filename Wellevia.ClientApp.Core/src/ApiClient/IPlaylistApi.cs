/*
 * Declares the Refit client for playlists. Reading a playlist or its items needs no header.
 * Creating, updating, changing the cover, deleting and changing items all carry the bearer header.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Playlists;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IPlaylistApi
    {
        [Get("/v3/playlist/{id}")]
        Task<PlaylistModel> Get(string id);

        [Get("/v3/playlist/{id}/items")]
        Task<IList<PlaylistItemModel>> GetItems(string id);

        [Post("/v3/playlist")]
        [Headers("Authorization: Bearer")]
        Task<PlaylistModel> Create([Body] PlaylistCreateModel playlistCreateModel);

        [Put("/v3/playlist")]
        [Headers("Authorization: Bearer")]
        Task<PlaylistModel> Update([Body] PlaylistUpdateModel playlistCreateModel);

        /// <summary>
        /// Sends the cover as a raw byte array in the body and returns the stored asset; the upload
        /// can be cancelled.
        /// </summary>
        [Put("/v3/playlist/{id}/cover")]
        [Headers("Authorization: Bearer")]
        Task<AssetModel> UpdateCoverImage(string id, [Body] byte[] cover, CancellationToken cancellationToken);

        /// <summary>
        /// Returns a bool for the outcome, and the delete can be cancelled through the token.
        /// </summary>
        [Delete("/v3/playlist/{id}")]
        [Headers("Authorization: Bearer")]
        Task<bool> Delete(string id, CancellationToken token);

        [Put("/v3/playlist/{id}/items")]
        [Headers("Authorization: Bearer")]
        Task<bool> UpdateItems(string id,
            IList<PlaylistItemLinkModel> newItems);
        
        /// <summary>
        /// Takes the same link model list as UpdateItems but sends it to the add route with an
        /// explicit [Body].
        /// </summary>
        [Put("/v3/playlist/{id}/add")]
        [Headers("Authorization: Bearer")]
        Task<bool> PlaylistAdd(string id, [Body]
            IList<PlaylistItemLinkModel> items);
        
    }
}
