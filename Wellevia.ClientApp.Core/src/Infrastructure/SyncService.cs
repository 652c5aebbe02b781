/*
 * Moves entities of one type between the user's local data store and a remote sync API. PushAsync
 * sends every local entity not marked synced, deleted ones included, and marks them synced only if
 * the server accepts the batch. PullAsync asks for changes since a timestamp kept per entity type
 * in a SyncInfo record, and stores each one unless a local copy with unpushed changes exists. Sync
 * runs pull before push, so pulled rows never overwrite pending edits and those edits are sent
 * afterwards. PushAsync and PullAsync both start with CheckStoreInitilization, which resolves the
 * stores on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Akavache;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Profiles;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.ScoreViewer.Shared;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    /// <summary>
    /// Syncs entities between the local user database and the service API.
    /// </summary>
    public class SyncService<TEntity, TEntityModel, TApi> : ISyncService<TEntity, TEntityModel, TApi>
        where TEntity : Entity, new()
        where TEntityModel : EntityModel, new()
        where TApi : ISyncApi<TEntityModel>
    {
        private readonly IMvxLog _log;
        private readonly IPlatformInvoke<TApi> _apiPlatform;
        private IDataStore<TEntity> _dataStore;
        private IDataStore<SyncInfo> _syncInfoStore;
        private bool _isInitialized;

        public SyncService(IPlatformInvoke<TApi> platform)
        {
            _apiPlatform = platform;
            // Logging is optional: with no IoC provider or no registered log provider, _log stays
            // null and every log call is skipped through the null-conditional operator.
            if (Mvx.IoCProvider != null && Mvx.IoCProvider.TryResolve(out IMvxLogProvider logProvider))
                _log = logProvider.GetLogFor<SyncService<TEntity, TEntityModel, TApi>>();
        }

        /// <summary>
        /// Sends the entities changed locally since their last sync; they count as synced once the
        /// server accepts them.
        /// </summary>
        public async Task PushAsync()
        {
            CheckStoreInitilization();
            // includeDeleted: true, so local deletions are pushed as well as edits.
            var pending = (await _dataStore.FindBy(x => !x.IsSynced, includeDeleted: true)).ToList();
            if (pending.Count == 0)
                return;

            var models = pending.Select(SyncMappingProfile.Map<TEntityModel>).ToList();
            var accepted = await _apiPlatform.Invoke(api => api.Push(models));
            _log?.Debug($"Pushed {pending.Count} {typeof(TEntity).Name}: {accepted}");
            // On rejection nothing is marked, so the same entities are sent again on the next
            // push.
            if (!accepted)
                return;

            foreach (var item in pending)
                await _dataStore.AddOrUpdateItemAsync(item, isSynced: true);
        }

        /// <summary>
        /// Stores the entities the server changed since the last pull; a local change that is not
        /// pushed yet is kept.
        /// </summary>
        public async Task<OperationResult> PullAsync()
        {
            CheckStoreInitilization();
            var entityType = typeof(TEntity).Name;
            // The SyncInfo id is the entity type name; with no record yet, the first pull passes
            // DateTime.MinValue as the last sync time.
            var syncInfo = await _syncInfoStore.GetItemAsync(entityType, includeDeleted: true)
                ?? new SyncInfo { Id = entityType, EntityType = entityType, LastSync = DateTime.MinValue };

            SyncResult<TEntityModel> result;
            try
            {
                // Only PlatformInvokeException becomes a failed result carrying its message; any
                // other exception propagates to the caller.
                result = await _apiPlatform.Invoke(api => api.Pull(syncInfo.LastSync));
            }
            catch (PlatformInvokeException e)
            {
                _log?.Warn($"Pull of {entityType} failed: {e.Message}");
                return new OperationResult<SyncResult<TEntityModel>>(new List<string> { e.Message });
            }

            // A null result is reported as canceled and leaves LastSync unchanged.
            if (result == null)
                return OperationResult.Canceled;

            foreach (var model in result.Data ?? Enumerable.Empty<TEntityModel>())
            {
                var local = await _dataStore.GetItemAsync(model.Id, includeDeleted: true);
                // For example, an entity edited offline keeps its local values here, and PushAsync
                // later sends them.
                if (local != null && !local.IsSynced)
                    continue;
                await _dataStore.AddOrUpdateItemAsync(SyncMappingProfile.Map<TEntity>(model), isSynced: true);
            }

            // The timestamp is advanced only after all rows are stored, so an exception above
            // leaves LastSync unchanged and the next pull asks for the same changes again.
            syncInfo.LastSync = result.ServerLastSync;
            await _syncInfoStore.AddOrUpdateItemAsync(syncInfo);
            _log?.Debug($"Pulled {result.Data?.Count() ?? 0} {entityType}");
            return new OperationResult<SyncResult<TEntityModel>>(result);
        }

        public async Task Sync(bool doPull)
        {
            // The pull result is discarded, so the push still runs when the pull fails or is
            // canceled.
            if (doPull)
                await PullAsync();
            await PushAsync();
        }

        /// <summary>
        /// Creates the stores lazily, because the user's database may only be opened once the user
        /// is known.
        /// </summary>
        public void CheckStoreInitilization()
        {
            // Skipped after the first call, so the stores stay bound to whichever database the
            // factory returned at that moment.
            if(!_isInitialized)
            {
                // Entities and sync info share the user's database, so both follow the same
                // user's data.
                _dataStore = Mvx.IoCProvider.Resolve<IDataStoreFactory>().Get<TEntity>();
                _syncInfoStore = Mvx.IoCProvider.Resolve<IDataStoreFactory>().Get<SyncInfo>();
                _isInitialized = true;
            }
        }
    }
}
