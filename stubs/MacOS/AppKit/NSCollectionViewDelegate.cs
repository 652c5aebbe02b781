// Stand-in for AppKit (macOS host, not available here): NSCollectionViewDelegate, selection callbacks of a collection view.
using System;
using Foundation;

namespace AppKit
{
    public class NSCollectionViewDelegate : NSObject, INSCollectionViewDelegate
    {
        public NSCollectionViewDelegate() { }
        public NSCollectionViewDelegate(IntPtr handle) : base(handle) { }
        protected NSCollectionViewDelegate(NSObjectFlag t) : base(t) { }

        /// <summary>
        /// These callbacks do nothing here; the generated Xamarin.Mac base methods throw instead.
        /// </summary>
        public virtual void ItemsSelected(NSCollectionView collectionView, NSSet indexPaths) { }
        public virtual void ItemsChanged(NSCollectionView collectionView, NSSet indexPaths, NSCollectionViewItemHighlightState highlightState) { }
        public virtual void WillDisplayItem(NSCollectionView collectionView, NSCollectionViewItem item, NSIndexPath indexPath) { }
    }
}
