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
        public virtual CGSize EstimatedItemSize { get; set; }
        public virtual nfloat MinimumLineSpacing { get; set; } = 10;
        public virtual nfloat MinimumInteritemSpacing { get; set; } = 10;
        public virtual NSEdgeInsets SectionInset { get; set; }
        public virtual CGSize HeaderReferenceSize { get; set; }
        public virtual CGSize FooterReferenceSize { get; set; }
        public virtual NSCollectionViewScrollDirection ScrollDirection { get; set; }
    }

    public enum NSCollectionViewScrollDirection
    {
        Vertical = 0,
        Horizontal = 1,
    }
}
