/*
 * Implements ISyncApi for instrument page annotations with the same Pull and Push shape. The
 * routes sit under /v3/sync/, not under the model's own path.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Profiles;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IInstrumentPageAnnotationSyncApi : ISyncApi<InstrumentPageAnnotationModel>
    {
        [Post("/v3/sync/instrumentpageannotation/pull")]
        [Headers("Authorization: Bearer")]
        Task<SyncResult<InstrumentPageAnnotationModel>> Pull([Body] System.DateTime lastSyncDate);

        [Post("/v3/sync/instrumentpageannotation/push")]
        [Headers("Authorization: Bearer")]
        Task<bool> Push([Body] IEnumerable<InstrumentPageAnnotationModel> items);
    }
}
