using Wellevia.Platform.Contracts.Profiles;
using Refit;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.ApiClient
{
    /// <summary>
    /// Push and Pull are redeclared with "new" so Refit sees their routes.
    /// </summary>
    public interface ITrackingInfoSyncApi : ISyncApi<TrackingModel>
    {
        /// <summary>
        /// Uploads user tracking info to API.
        /// </summary>
        /// <param name="items"></param>
        [MethodImpl(MethodImplOptions.NoInlining), Post("/v3/sync/trackinginfo/push"), Headers("Authorization: Bearer")]
        new Task<bool> Push([Body] IEnumerable<TrackingModel> items);

        /// <summary>
        /// Fetches the tracking info updated after the given date.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), Post("/v3/sync/trackinginfo/pull"), Headers("Authorization: Bearer")]
        new Task<SyncResult<TrackingModel>> Pull([Body] DateTime lastSyncDate);
    }
}
