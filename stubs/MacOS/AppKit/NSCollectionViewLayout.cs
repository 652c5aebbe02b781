// Stand-in for AppKit (macOS host, not available here): NSCollectionViewLayout, the base of collection view layouts.
using System;
using Foundation;

namespace AppKit
{
    public class NSCollectionViewLayout : NSObject
    {
        public NSCollectionViewLayout() { }
        public NSCollectionViewLayout(IntPtr handle) : base(handle) { }
        protected NSCollectionViewLayout(NSObjectFlag t) : base(t) { }

        public virtual NSCollectionView CollectionView { get; internal set; }
    }
}
