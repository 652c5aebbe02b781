using System;
 using System.Collections.Generic;
 using System.Linq.Expressions;
 using Wellevia.ClientApp.ScoreViewer.Shared.Models;
 using System.Threading.Tasks;
 
 namespace Wellevia.ClientApp.ScoreViewer.Shared.Interfaces
 {
     /// <summary>
     /// Stored score items with download status.
     /// </summary>
     public interface IKdaItemDataStore
     {
         /// <summary>
         /// Returns the oldest item whose status is in the given list, e.g. to pick the next
         /// download.
         /// </summary>
         Task<KdaStoreItem> GetOldestItemWithStatus(List<DownloadStatus> statuses);

         /// <summary>
         /// At most count items, most recently viewed first.
         /// </summary>
         Task<List<KdaStoreItem>> GetRecentlyViewedItems(int count);

         Task<int> AddOrUpdateItemAsync(KdaStoreItem item);

         Task<KdaStoreItem> GetItemAsync(string id);

         Task<IEnumerable<KdaStoreItem>> GetItemsAsync(bool includeDeleted = false);

         Task<IEnumerable<KdaStoreItem>> FindBy(Expression<Func<KdaStoreItem, bool>> predicate, bool includeDeleted = false);

         Task<IEnumerable<KdaStoreItem>> GetLocalUploads();

         /// <summary>
         /// The stored items that come from the server, so they can be downloaded again.
         /// </summary>
         Task<IEnumerable<KdaStoreItem>> GetAllDownloadableItems();

         /// <summary>
         /// Marks the items for the background download; false when none could be saved.
         /// </summary>
         Task<bool> StoreForOfflineAsync(KdaDownloadConfiguration configuration);

         /// <summary>
         /// Saves the items' header data only, without queueing their pages.
         /// </summary>
         Task<DataStoreResult> StoreHeaderDataAsync(IEnumerable<KdaStoreItem> items);

         Task<IEnumerable<GraphicSource>> GetGraphicSources(string graphicId);

         /// <summary>
         /// The id of the instrument version when it is stored offline, otherwise null.
         /// </summary>
         string CheckIfInstrumentVersionOfflineAvailable(string instrumentVersionId);

         Task<KdaStoreItem> GetOrCreateKdaStoreItemFromInstrumentVersionAsync(string instrumentVersionId);

         Task<OfflineContentStatus> GetOfflineContentStatus(KdaStoreItem item);

         Task<KdaStoreItem> GetKdaStoreItemByScore(string scoreId, bool includeDeleted, bool includeLocalUploads);

         /// <summary>
         /// The progress of the download running now; null before the first one.
         /// </summary>
         ProgressCount CurrentProgress { get; }

         void UpdateProgressCount(ProgressCount progressCount);

     }
 }
