/*
 * Keeps the local records of downloadable and locally uploaded items and answers the queries that
 * downloading and viewing need. Download status is an int column, so DownloadStatus values are
 * cast to int to compare or store them. Writes go through the base AddOrUpdateItemAsync, which
 * stamps the times and marks the item unsynced. Reads through FindBy and GetItemAsync skip
 * soft-deleted rows unless asked otherwise. CurrentProgress lives only in memory and is not
 * written to the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Services {
    /// <summary>
    /// Stores downloaded items using only the generic SQLite behaviour.
    /// </summary>
    public class KdaItemDataStore :
        SqliteDataStore<KdaStoreItem>, IKdaItemDataStore {
        public KdaItemDataStore()
                :base()
        {
        }

        public async Task<KdaStoreItem> GetOldestItemWithStatus(List<DownloadStatus> statuses)
        {
            // The statuses are turned into ints once to match the column. An empty list matches no
            // item, and the method then returns null.
            var values = statuses.Select(status => (int)status).ToList();
            // Only items kept offline are downloaded; a new item's status reads as pending too.
            var items = await FindBy(t => t.IsOfflineAvailable && values.Contains(t.DownloadStatus));
            // Sorting happens in memory after loading. For example, items created at 09:00 and
            // 08:00 give the 08:00 one.
            return items.OrderBy(t => t.CreatedAt).FirstOrDefault();
        }

        public async Task<List<KdaStoreItem>> GetRecentlyViewedItems(int count)
        {
            var items = await FindBy(t => t.LastViewed != null);
            // A count of zero gives an empty list, and a count larger than the match gives every
            // viewed item.
            return items.OrderByDescending(t => t.LastViewed).Take(count).ToList();
        }

        public Task<IEnumerable<KdaStoreItem>> GetLocalUploads()
            => FindBy(t => t.IsLocalUpload);

        /// <summary>
        /// Together with GetLocalUploads, this splits the non-deleted items into two sets with no
        /// overlap.
        /// </summary>
        public Task<IEnumerable<KdaStoreItem>> GetAllDownloadableItems()
            => FindBy(t => !t.IsLocalUpload);

        /// <summary>
        /// Each item is kept offline and waits as pending for the download; an item already
        /// downloaded keeps its pages.
        /// </summary>
        public async Task<bool> StoreForOfflineAsync(KdaDownloadConfiguration configuration)
        {
            // Sums the rows written. An empty Items list returns false.
            var saved = 0;
            foreach (var item in configuration.Items)
            {
                item.StoreOffline();
                // Only a Downloaded item keeps its status and queue time. Any other status,
                // InProgress included, is reset to Pending with its error cleared.
                if (item.DownloadStatus != (int)DownloadStatus.Downloaded)
                {
                    item.DownloadStatus = (int)DownloadStatus.Pending;
                    item.DownloadError = null;
                    item.QueuedAt = DateTime.UtcNow;
                }
                // Saved as unsynced, with UpdatedAt set to now.
                saved += await AddOrUpdateItemAsync(item);
            }
            return saved > 0;
        }

        public async Task<DataStoreResult> StoreHeaderDataAsync(IEnumerable<KdaStoreItem> items)
        {
            var saved = 0;
            foreach (var item in items)
                saved += await AddOrUpdateItemAsync(item);
            // An empty input also gives UnknwonError.
            return saved > 0 ? DataStoreResult.Success : DataStoreResult.UnknwonError;
        }

        /// <summary>
        /// The items whose stored page list names the graphic.
        /// </summary>
        public async Task<IEnumerable<GraphicSource>> GetGraphicSources(string graphicId)
        {
            // Content is matched as a substring, and rows with null Content are skipped.
            var items = await FindBy(t => t.Content != null && t.Content.Contains(graphicId));
            return items.Select(t => new GraphicSource { StoreItemId = t.Id }).ToList();
        }

        /// <summary>
        /// Runs synchronously on Table, so it checks IsDeleted itself. It returns the id when a
        /// match exists, and null otherwise.
        /// </summary>
        public string CheckIfInstrumentVersionOfflineAvailable(string instrumentVersionId)
            => Table.Where(t => t.Id == instrumentVersionId && t.IsOfflineAvailable && !t.IsDeleted).FirstOrDefault()?.Id;

        public async Task<KdaStoreItem> GetOrCreateKdaStoreItemFromInstrumentVersionAsync(string instrumentVersionId)
        {
            var item = await GetItemAsync(instrumentVersionId);
            if (item != null)
                return item;

            // The new record carries only its id and resource type. Saving it stamps CreatedAt and
            // marks it unsynced.
            item = new KdaStoreItem { Id = instrumentVersionId, ResourceType = (int)global::Wellevia.Shared.LinkType.Instrument };
            await AddOrUpdateItemAsync(item);
            return item;
        }

        public async Task<OfflineContentStatus> GetOfflineContentStatus(KdaStoreItem item)
        {
            // Re-reads the stored copy rather than trusting the status on the passed object. A
            // null item, or a record that is missing or deleted, gives null here.
            var stored = item == null ? null : await GetItemAsync(item.Id);
            switch ((DownloadStatus?)stored?.DownloadStatus)
            {
                case DownloadStatus.Downloaded:
                    return OfflineContentStatus.IsCompletelyDownloaded;
                case DownloadStatus.InProgress:
                    return OfflineContentStatus.IsPartiallyDownloaded;
                // Null, Pending and every other status count as not downloaded.
                default:
                    return OfflineContentStatus.IsNotDownloaded;
            }
        }

        public ProgressCount CurrentProgress { get; private set; }

        /// <summary>
        /// Replaces the previous value, which is not stored anywhere.
        /// </summary>
        public void UpdateProgressCount(ProgressCount progressCount)
            => CurrentProgress = progressCount;

        /// <summary>
        /// Either a score id or an item id finds the record, and only the first match is returned.
        /// Local uploads count only when includeLocalUploads is true.
        /// </summary>
        public Task<KdaStoreItem> GetKdaStoreItemByScore(string scoreId, bool includeDeleted, bool includeLocalUploads)
            => GetFirstItemAsync(t => (t.ScoreId == scoreId || t.Id == scoreId) && (includeLocalUploads || !t.IsLocalUpload), includeDeleted);
    }
}
