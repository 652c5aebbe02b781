using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Profiles;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    /// <summary>
    /// Only Push has a route. Pull carries no HTTP attribute, so it is not a mapped endpoint.
    /// </summary>
    public interface IPreviewTrackingInfoSyncApi : ISyncApi<PreviewTokenTrackingItemModel>
    {
        [Post("/v3/sync/previewtokens/collection")]
        Task<bool> Push([Body] IEnumerable<PreviewTokenTrackingItemModel> items);

        Task<SyncResult<PreviewTokenTrackingItemModel>> Pull(System.DateTime lastSyncDate);
    }
}
