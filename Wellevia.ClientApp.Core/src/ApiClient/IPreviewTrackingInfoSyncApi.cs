using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Profiles;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    /// <summary>
    /// Push sends the collected preview-token tracking items; Pull reads back those updated since
    /// the given date.
    /// </summary>
    public interface IPreviewTrackingInfoSyncApi : ISyncApi<PreviewTokenTrackingItemModel>
    {
        [Post("/v3/sync/previewtokens/collection")]
        Task<bool> Push([Body] IEnumerable<PreviewTokenTrackingItemModel> items);

        [Post("/v3/sync/previewtokens/pull")]
        Task<SyncResult<PreviewTokenTrackingItemModel>> Pull([Body] System.DateTime lastSyncDate);
    }
}
