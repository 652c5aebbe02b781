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
            var values = statuses.Select(status => (int)status).ToList();
            var items = await FindBy(t => values.Contains(t.DownloadStatus));
            return items.OrderBy(t => t.CreatedAt).FirstOrDefault();
        }

        public async Task<List<KdaStoreItem>> GetRecentlyViewedItems(int count)
        {
            var items = await FindBy(t => t.LastViewed != null);
            return items.OrderByDescending(t => t.LastViewed).Take(count).ToList();
        }

        public Task<IEnumerable<KdaStoreItem>> GetLocalUploads()
            => FindBy(t => t.IsLocalUpload);
    }
}
