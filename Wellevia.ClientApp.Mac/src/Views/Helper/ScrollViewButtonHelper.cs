using System.Linq;
using AppKit;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Helper
{
    /// <summary>
    /// The arrows beside a horizontal strip of items: each pages the strip by some items, and shows
    /// only while there is more to page to on its side.
    /// </summary>
    public static class ScrollViewButtonHelper
    {
        /// <summary>
        /// The arrows page the strip by the number of items given; they show as the strip starts.
        /// </summary>
        public static void AddButton(int itemsPerPage, ViewWithCommand left, ViewWithCommand right, NSImageView leftImage, NSImageView rightImage, NSCollectionView collectionView)
        {
            left.AddClickAction(_ => ScrollBy(collectionView, -itemsPerPage));
            right.AddClickAction(_ => ScrollBy(collectionView, itemsPerPage));
            RefreshArrowVisibility(left, right, leftImage, rightImage, collectionView, new ScrollPosition[0]);
        }

        /// <summary>
        /// The left arrow hides at the start of the strip, the right one at its end.
        /// </summary>
        public static void RefreshArrowVisibility(ViewWithCommand left, ViewWithCommand right, NSImageView leftImage, NSImageView rightImage, NSCollectionView collectionView, ScrollPosition[] positions)
        {
            var position = positions.FirstOrDefault();
            var first = position?.ScrolledItem ?? 0;
            var count = position?.ScrollItOf ?? ItemCount(collectionView);
            var shown = VisibleItemCount(collectionView);
            left.Hidden = leftImage.Hidden = first <= 0;
            right.Hidden = rightImage.Hidden = first + shown >= count;
        }

        /// <summary>
        /// The strip moves its first item by the number given, within its items.
        /// </summary>
        internal static void ScrollBy(NSCollectionView collectionView, int items)
        {
            var width = collectionView.MaxItemSize.Width;
            var clip = collectionView.EnclosingScrollView?.ContentView;
            if (clip == null || width <= 0)
                return;
            var first = (int)(clip.Bounds.X / width) + items;
            var last = ItemCount(collectionView) - 1;
            var target = first < 0 ? 0 : first > last ? last : first;
            collectionView.ScrollToItems(new Foundation.NSSet<Foundation.NSIndexPath>(Foundation.NSIndexPath.FromItemSection(target, 0)), NSCollectionViewScrollPosition.Left);
        }

        private static int ItemCount(NSCollectionView collectionView) => (int)(collectionView.DataSource?.GetNumberofItems(collectionView, 0) ?? 0);

        private static int VisibleItemCount(NSCollectionView collectionView)
        {
            var width = collectionView.MaxItemSize.Width;
            var shownWidth = collectionView.EnclosingScrollView?.ContentView.Bounds.Width ?? 0;
            return width <= 0 ? ItemCount(collectionView) : (int)(shownWidth / width);
        }
    }
}
