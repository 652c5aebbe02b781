/*
 * Declares the Refit client for edition data, looked up by edition id or by work title id. It
 * returns the edition, its instrument parts, related content and the edition reached from an
 * instrument or instrument version. No method declares an Authorization header.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IEditionApi
    {
        [Get("/v3/edition/{id}")]
        Task<EditionModel> Get(string id);

        /// <summary>
        /// Returns the same EditionModel as Get, but the path id is a work title id.
        /// </summary>
        [Get("/v3/worktitle/{id}")]
        Task<EditionModel> GetByWorktitle(string id);

        [Get("/v3/edition/{id}/parts")]
        Task<IList<InstrumentModel>> GetParts(string id);


        /// <summary>
        /// Returns the same parts list as GetParts, keyed by work title id.
        /// </summary>
        [Get("/v3/worktitle/{id}/parts")]
        Task<IList<InstrumentModel>> GetPartsByWorktitle(string id);

        [Get("/v3/edition/{id}/related")]
        Task<ContentStripModel> GetRelated(string id);

        /// <summary>
        /// GET returns one whole related strip, while this POST sends paging options as the body
        /// and returns a single page; the token defaults, so it may be omitted.
        /// </summary>
        [Post("/v3/edition/{id}/related")]
        Task<PagedResultModel<StripItemModel>> GetRelatedPaged(string id, [Body] PageViewModel viewOptions, System.Threading.CancellationToken token = default);

        [Get("/v3/edition/instrument/{id}")]
        Task<InstrumentEditionModel> GetEditionByInstrument(string id);

        [Get("/v3/edition/instrument/version/{id}")]
        Task<InstrumentEditionModel> GetEditionByInstrumentVersion(string id);

        /// <summary>
        /// The store items of an edition, or of the edition an instrument belongs to.
        /// </summary>
        [Get("/v3/edition/{id}/storeitems")]
        Task<IList<EditionStoreItemModel>> GetEditionStoreItemAndSamplesAsyncPlugin(string id);
    }
}
