using AppKit;
using Wellevia.ClientApp.Mac.Views.Base;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover;

namespace Wellevia.ClientApp.Mac.Extensions
{
    public static class NSCollectionViewExtensions
    {
        /// <summary>
        /// Puts the collection view in a horizontal paging scroll view in its place, as the
        /// discover strips scroll, and hands that scroll view back for its Scrolled event.
        /// </summary>
        public static BaseScrollViewWithPaging SetupScrollView(this NSCollectionView collectionView)
        {
            // The scroll view takes the collection view's place.
            var superview = collectionView.Superview;
            var scrollView = new StripHorizontalScroll(collectionView.Frame);
            superview?.AddSubview(scrollView);
            scrollView.DocumentView = collectionView;
            scrollView.HorizontalScrollElasticity = NSScrollElasticity.Allowed;
            scrollView.VerticalScrollElasticity = NSScrollElasticity.None;
            return scrollView;
        }
    }
}
