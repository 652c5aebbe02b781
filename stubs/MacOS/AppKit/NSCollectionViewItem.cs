// Stand-in for AppKit (macOS host, not available here): NSCollectionViewItem, the view controller of one collection view item.
using System;
using Foundation;

namespace AppKit
{
    public class NSCollectionViewItem : NSViewController
    {
        public NSCollectionViewItem() { }
        public NSCollectionViewItem(IntPtr handle) : base(handle) { }
        public NSCollectionViewItem(NSCoder coder) : base(coder) { }
        public NSCollectionViewItem(string nibNameOrNull, NSBundle nibBundleOrNull) : base(nibNameOrNull, nibBundleOrNull) { }
        protected NSCollectionViewItem(NSObjectFlag t) : base(t) { }

        public virtual NSCollectionView CollectionView { get; internal set; }
        public virtual bool Selected { get; set; }
        public virtual NSTextField TextField { get; set; }
    }
}
