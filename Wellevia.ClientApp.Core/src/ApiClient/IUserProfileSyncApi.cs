/*
 * Refit bindings for syncing profile entries. Push posts a batch of UserProfileEntryModel items
 * and gets a bool, and Pull posts a last-sync date and returns a SyncResult of entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Profiles;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IUserProfileSyncApi : ISyncApi<UserProfileEntryModel>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/sync/userprofileentry/push")]
        [Headers("Authorization: Bearer")]
        Task<bool> Push([Body]IEnumerable<UserProfileEntryModel> items);

        /// <summary>
        /// The DateTime is serialized as the whole request body, not as a query value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/sync/userprofileentry/pull")]
        [Headers("Authorization: Bearer")]
        Task<SyncResult<UserProfileEntryModel>> Pull([Body]DateTime lastSyncDate);
    }
}
