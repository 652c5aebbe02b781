/*
 * Declares asynchronous storage for upload items keyed by document id. It can add or update,
 * delete, fetch one item, or fetch the oldest item not yet uploaded, and its writes return an int
 * task.
 */
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

#pragma warning disable CA1062

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    public interface IUploadItemDataStore
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<int> AddOrUpdateItemAsync(UploadItemDto item);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<int> DeleteItemAsync(string documentId);

        /// <summary>
        /// Deletes by the item itself rather than by its id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<int> DeleteItemAsync(UploadItemDto document);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<UploadItemDto> GetSingleItemAsync(string documentId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<UploadItemDto> GetOldestNotUploadedItem();
    }
}
