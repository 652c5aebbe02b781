/*
 * Maps a content link's store items to score-viewer store items, each carrying the link's type as
 * its resource type.
 */
using System.Collections.Generic;
using System.Linq;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Extensions
{
    public static class LinkModelExtensions
    {
        /// <summary>
        /// A score item for each store item the link names.
        /// </summary>
        public static IEnumerable<KdaStoreItem> GetLinkedStoreItems(this LinkModel link)
        {
            // A null list counts as empty. The query is lazy, so items are built only as the
            // caller enumerates them.
            return (link.StoreItems ?? new List<StoreItemLinkModel>())
                .Select(storeItem => new KdaStoreItem
                {
                    Id = storeItem.StoreItemId,
                    ResourceType = (int)link.LinkType
                });
        }
    }
}
