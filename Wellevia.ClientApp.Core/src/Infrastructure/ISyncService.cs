using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    
        /// <summary>
        /// Sync service interface.
        /// </summary>
        public interface ISyncService<TEntity, TEntityModel, TApi>
        where TEntity : Entity, new()
        where TEntityModel : EntityModel, new()
        where TApi : Core.ApiClient.ISyncApi<TEntityModel>
    {
        /// <summary>
        /// Push all pending changes to API.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task PushAsync();

        /// <summary>
        /// Pull all items that have changed since the last update.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<OperationResult> PullAsync();

        /// <summary>
        /// Pull and push queued items if doPull == true otherwise just push
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task Sync(bool doPull);
    }
}
