// Stand-in for AppKit (macOS host, not available here): NSCollectionViewFlowLayout, items in rows (or columns) with spacing.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSCollectionViewFlowLayout : NSCollectionViewLayout
    {
        public NSCollectionViewFlowLayout() { }
        public NSCollectionViewFlowLayout(IntPtr handle) : base(handle) { }
        protected NSCollectionViewFlowLayout(NSObjectFlag t) : base(t) { }

        public virtual CGSize ItemSize { get; set; } = new CGSize(50, 50);
    }
}
