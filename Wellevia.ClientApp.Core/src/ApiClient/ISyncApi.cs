using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.ApiClient
{
    /// <summary>
    /// Not a Refit contract on its own: no routes are declared here, so a derived interface must
    /// redeclare each member with its route.
    /// </summary>
    public interface ISyncApi<T> where T : EntityModel, new()
    {
        /// <summary>
        /// Fetches items that are updated after the given date.
        /// </summary>
        /// <param name="lastSyncDate"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<SyncResult<T>> Pull(DateTime lastSyncDate);

        /// <summary>
        /// Uploads the items to API.
        /// </summary>
        /// <param name="items"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> Push(IEnumerable<T> items);
    }
}
