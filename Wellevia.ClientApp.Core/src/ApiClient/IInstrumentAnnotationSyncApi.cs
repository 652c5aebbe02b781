/*
 * Implements ISyncApi for instrument annotations. Pull posts the last sync date as the body and
 * gets a SyncResult back, while Push posts local items and returns a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Profiles;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IInstrumentAnnotationSyncApi : ISyncApi<InstrumentAnnotationModel>
    {
        [Post("/v3/instrumentannotation/sync/pull")]
        [Headers("Authorization: Bearer")]
        Task<SyncResult<InstrumentAnnotationModel>> Pull([Body] System.DateTime lastSyncDate);

        [Post("/v3/instrumentannotation/sync/push")]
        [Headers("Authorization: Bearer")]
        Task<bool> Push([Body] IEnumerable<InstrumentAnnotationModel> items);
    }
}
