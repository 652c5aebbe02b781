using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Store of score items kept on the device, covering lookup, access checks, offline download
    /// and recent history.
    /// </summary>
    public interface IKdaStoreItemService
    {
        Task<IEnumerable<KdaStoreItem>> GetItemsAsync();

        Task<KdaStoreItem> GetItem(string itemId);

        /// <summary>
        /// Lets callers check access to a link before opening or downloading it.
        /// </summary>
        Task<bool> HasAccessToItem(NavLink navLink);

        Task<StoreOfflineResult> QueueForDownload(LinkModel linkModel);

        /// <summary>
        /// Returns the existing stored item for the link, or makes and saves one with the given
        /// settings.
        /// </summary>
        Task<KdaStoreItem> GetOrCreate(NavLink parameter, KdaSettings settings);

        Task Update(KdaStoreItem item);

        /// <summary>
        /// The count caps how many recently viewed items come back.
        /// </summary>
        Task<List<KdaStoreItem>> GetRecentlyViewedItems(int count);

        /// <summary>
        /// Pass false for showDialogOnError when the caller reports the failure itself.
        /// </summary>
        Task<InstrumentEditionModel> GetInstrumentEditionById(string linkId, bool isInstrumentVersion = false, bool showDialogOnError = true);

        Task<IEnumerable<KdaStoreItem>> GetLocalUploads();

        /// <summary>
        /// Unlike GetOrCreate, this also refreshes a stored item from a preview link.
        /// </summary>
        Task<KdaStoreItem> GetAndUpdate(PreviewNavLink parameter, KdaSettings settings);

        /// <summary>
        /// Stores the item of the link, kept on with what the device holds of the given item.
        /// </summary>
        Task PrepareKdaStoreItemAsync(NavLink link, KdaStoreItem kdaStoreItem);

        /// <summary>
        /// Stores a placeholder item for a score the user may only preview, unless one is stored.
        /// </summary>
        Task PrepareFakeStoreItemAsync(string id, string title, string artistName);
    }
}
