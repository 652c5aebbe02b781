/*
 * Keeps upload records in SQLite via the inherited store, adding lookup and deletion by document
 * id and a query for the earliest record not yet uploaded.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Services;
using Newtonsoft.Json;
using SQLite;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    /// <summary>
    /// All storage behaviour comes from SqliteDataStore; this class only binds UploadItemDto to the
    /// IUploadItemDataStore interface.
    /// </summary>
    public class UploadItemStore : SqliteDataStore<UploadItemDto>, IUploadItemDataStore
    {
        /// <summary>
        /// An unknown document id deletes nothing and returns 0, so callers can tell a miss from a
        /// removal.
        /// </summary>
        public async Task<int> DeleteItemAsync(string documentId)
        {
            var item = await GetSingleItemAsync(documentId);
            return item == null ? 0 : await DeleteItemAsync(item);
        }

        public Task<UploadItemDto> GetSingleItemAsync(string documentId)
            => GetFirstItemAsync(t => t.DocumentId == documentId);

        public async Task<UploadItemDto> GetOldestNotUploadedItem()
        {
            var items = await FindBy(t => !t.IsUploaded);
            // Sorting covers only unsent items; equal CreatedAt values keep FindBy's order, and an
            // empty result yields the default.
            return items.OrderBy(t => t.CreatedAt).FirstOrDefault();
        }
    }
}
