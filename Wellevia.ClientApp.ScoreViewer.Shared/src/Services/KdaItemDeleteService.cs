/*
 * Deletes downloaded score items together with their cached data. A purge keeps the non-offline
 * items with the latest expiry times and deletes the rest. Each deletion clears the score disk
 * cache entry first, then the gallery cache entry, and only then hard-deletes the store row, so a
 * failure in an earlier step leaves the row in place.
 */
using System;
using System.Linq;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Services
{
    public class KdaItemDeleteService : IKdaItemDeleteService
    {
        
          /// <summary>
          /// How many items that are not marked for offline use survive a purge.
          /// </summary>
          private const int _totalTemporaryViewedItems = 3;
        private readonly IFileDelete _fileDelete;
        private readonly IDataStore<Models.KdaStoreItem> _kdaItemStore;
        private readonly IScoreDiskCacheFactory _scoreDiskCacheFactory;
        private readonly IMvxLog _log;

        public KdaItemDeleteService(IFileDelete fileDelete,
            IDataStore<Models.KdaStoreItem> kdaItemStore,
            IScoreDiskCacheFactory scoreDiskCacheFactory)
        {
            _fileDelete = fileDelete;
            _kdaItemStore = kdaItemStore;
            _scoreDiskCacheFactory = scoreDiskCacheFactory;
            _log = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<KdaItemDeleteService>();
        }

        public async Task DeleteOldUnavailableOfflineItems()
        {
            var items = await _kdaItemStore.FindBy(item =>
                  !item.IsOfflineAvailable);
            // This is negative when fewer than three such items exist, and Take then returns
            // nothing. For example, five items give 2, so the two with the earliest ExpireTime are
            // removed.
            var removeCount = items.Count() - _totalTemporaryViewedItems;
            var itemsToRemove = items
                .OrderBy(item => item.ExpireTime)
                .Take(removeCount);
            foreach (var item in itemsToRemove)
            {
                try
                {
                    await DeleteItemFromStore(item);
                }
                catch (DataStoreException ex)
                {
                    // Only DataStoreException is caught here, so the purge moves on to the next
                    // item. Any other exception ends the purge.
                    _log?.ErrorException("Failed to purge item {itemId}", ex, item.Id);
                }
            }
        }

        public async Task<bool> DeleteItemFromStore(string itemId)
        {
            var item = await _kdaItemStore.GetItemAsync(itemId);
            // False means no row with this id was found, and nothing is deleted.
            if (item == null)
                return false;
            await DeleteItemFromStore(item);
            return true;
        }

        public async Task DeleteItemFromStore(Models.KdaStoreItem item)
        {
            await DeleteInstrumentDatabase(item.Id);
            await Mvx.IoCProvider.Resolve<Interfaces.IAppGalleryCacheService>()
                .Remove(item.Id);
            await _kdaItemStore.DeleteItemAsync(item, softDelete: false);
        }

        /// <summary>
        /// Removes the item's entries from the score disk cache, which holds them under the key of
        /// the item's id.
        /// </summary>
        public Task<bool> DeleteInstrumentDatabase(string itemId)
            => _scoreDiskCacheFactory.Delete(Mvx.IoCProvider.Resolve<ICacheKeyGenerator>().Get(itemId));
    }
}
