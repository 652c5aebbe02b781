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
        public virtual NSEdgeInsets InsetForSection(NSCollectionView collectionView, NSCollectionViewLayout collectionViewLayout, nint section) =>
            (collectionViewLayout as NSCollectionViewFlowLayout)?.SectionInset ?? new NSEdgeInsets();
        public virtual nfloat MinimumLineSpacing(NSCollectionView collectionView, NSCollectionViewLayout collectionViewLayout, nint section) =>
            (collectionViewLayout as NSCollectionViewFlowLayout)?.MinimumLineSpacing ?? 0;
        public virtual nfloat MinimumInteritemSpacing(NSCollectionView collectionView, NSCollectionViewLayout collectionViewLayout, nint section) =>
            (collectionViewLayout as NSCollectionViewFlowLayout)?.MinimumInteritemSpacing ?? 0;
        public virtual CGSize ReferenceSizeForHeader(NSCollectionView collectionView, NSCollectionViewLayout collectionViewLayout, nint section) =>
            (collectionViewLayout as NSCollectionViewFlowLayout)?.HeaderReferenceSize ?? CGSize.Empty;
    }
}
