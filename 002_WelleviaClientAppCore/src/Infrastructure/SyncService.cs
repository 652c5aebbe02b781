using System.Net.Http;
using Akavache;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Platform.Contracts;
using Wellevia.ClientApp.ScoreViewer.Shared;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    /// <summary>
    /// Syncs entities between the local Akavache user cache and the service API.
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
        }

        /// <summary>
        /// Creates the stores lazily, because BlobCache.UserAccount may only be used once Akavache
        /// is set up.
        /// </summary>
        public void CheckStoreInitilization()
        {
            // There is no lock, so concurrent first calls can each create stores.
            if(!_isInitialized)
            {
                // Entities and sync info share the user-account cache, so both follow the same
                // user's data.
                _dataStore = new DataStore<TEntity>(BlobCache.UserAccount);
                _syncInfoStore = new DataStore<SyncInfo>(BlobCache.UserAccount);
                _isInitialized = true;
            }
        }
    }
}
