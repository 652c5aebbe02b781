using System;
using AppKit;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Table
{
    /// <summary>
    /// Tells where a strip of items in a scroll view is scrolled to.
    /// </summary>
    public static class ScrollViewExtensions
    {
        /// <summary>
        /// The view that moves when the scroll view scrolls: its clip view.
        /// </summary>
        public static NSClipView GetControl(this NSScrollView scrollView)
        {
            return scrollView.ContentView;
        }

        /// <summary>
        /// Each scroll reports the first item shown, the number of items and the offset (items as
        /// wide as the collection view's largest item); the owner keeps the observation.
        /// </summary>
        public static NSObject BindScrollChanged(this NSClipView clipView, NSView owner, EventHandler<ScrollPosition[]> scrolled)
        {
            clipView.PostsBoundsChangedNotifications = true;
            return NSView.Notifications.ObserveBoundsChanged(clipView, (sender, e) =>
            {
                var collectionView = clipView.DocumentView as NSCollectionView;
                var width = collectionView?.MaxItemSize.Width ?? 0;
                var count = (int)(collectionView?.DataSource?.GetNumberofItems(collectionView, 0) ?? 0);
                var position = new ScrollPosition
                {
                    ScrolledItem = width > 0 ? (int)(clipView.Bounds.X / width) : 0,
                    ScrollItOf = count,
                    Position = clipView.Bounds.Location,
                    Opacity = 1
                };
                scrolled?.Invoke(owner, new[] { position });
            });
        }
    }
}
