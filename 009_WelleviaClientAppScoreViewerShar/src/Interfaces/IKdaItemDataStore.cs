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

     }
 }
