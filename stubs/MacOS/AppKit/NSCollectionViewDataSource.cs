// Stand-in for AppKit (macOS host, not available here): NSCollectionViewDataSource, the items a collection view shows.
using System;
using Foundation;

namespace AppKit
{
    public abstract class NSCollectionViewDataSource : NSObject, INSCollectionViewDataSource
    {
        protected NSCollectionViewDataSource() { }
        protected NSCollectionViewDataSource(IntPtr handle) : base(handle) { }
        protected NSCollectionViewDataSource(NSObjectFlag t) : base(t) { }

        public abstract nint GetNumberofItems(NSCollectionView collectionView, nint section);
        public abstract NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath);
        public virtual nint GetNumberOfSections(NSCollectionView collectionView) => 1;
    }
}
