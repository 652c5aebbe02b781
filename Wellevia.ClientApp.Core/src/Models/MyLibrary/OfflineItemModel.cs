/*
 * Presents a stored KDA item as a library item of content type Offline with OfflineBackup access,
 * reusing the item's Id.
 */
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Models.MyLibrary {
    public class OfflineItemModel : ItemModel {
        public KdaStoreItem KdaStoreItem { get; private set; }

        /// <summary>
        /// The item is dereferenced in the base call, so a null argument throws before the body
        /// runs.
        /// </summary>
        public OfflineItemModel(KdaStoreItem kdaStoreItem) : base(ContentType.Offline, kdaStoreItem.Id, AccessTypes.OfflineBackup)
        {
            this.KdaStoreItem = kdaStoreItem;
        }
    }
}
