using AppKit;
using Foundation;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Helper
{
    /// <summary>
    /// The arrows that page a symbol strip one item at a time.
    /// </summary>
    public static class ScrollButtonExtensions
    {
        public static void SetUpPresetSymbolScrollLeft(this ViewWithCommand arrow, NSCollectionView collectionView, NSView owner)
        {
            arrow.AddClickAction(_ => ScrollOneItem(collectionView, -1));
        }

        public static void SetUpPresetSymbolScrollRight(this ViewWithCommand arrow, NSCollectionView collectionView, NSView owner)
        {
            arrow.AddClickAction(_ => ScrollOneItem(collectionView, 1));
        }

        /// <summary>
        /// The strip moves to the item before or after the first one it shows.
        /// </summary>
        private static void ScrollOneItem(NSCollectionView collectionView, int step)
        {
            var width = collectionView.MaxItemSize.Width;
            var clip = collectionView.EnclosingScrollView?.ContentView;
            if (clip == null || width <= 0)
                return;
            var target = (int)(clip.Bounds.X / width) + step;
            if (target < 0)
                return;
            collectionView.ScrollToItems(new NSSet<NSIndexPath>(NSIndexPath.FromItemSection(target, 0)), NSCollectionViewScrollPosition.Left);
        }
    }
}
