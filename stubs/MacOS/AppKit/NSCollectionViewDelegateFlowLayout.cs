// Stand-in for AppKit (macOS host, not available here): NSCollectionViewDelegateFlowLayout, item sizes and spacing of a flow layout.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSCollectionViewDelegateFlowLayout : NSCollectionViewDelegate
    {
        public NSCollectionViewDelegateFlowLayout() { }
        public NSCollectionViewDelegateFlowLayout(IntPtr handle) : base(handle) { }
        protected NSCollectionViewDelegateFlowLayout(NSObjectFlag t) : base(t) { }

        public virtual CGSize SizeForItem(NSCollectionView collectionView, NSCollectionViewLayout collectionViewLayout, NSIndexPath indexPath) =>
            (collectionViewLayout as NSCollectionViewFlowLayout)?.ItemSize ?? CGSize.Empty;
    }
}
