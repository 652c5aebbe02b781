/*
 * A collection view item registered with the Objective-C runtime as CarouselCellItem; it adds no
 * behaviour and forwards each construction path to NSCollectionViewItem.
 */
using System;
using Foundation;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.Carousel
{
    [Register("CarouselCellItem")]
    public class CarouselCellItem : NSCollectionViewItem
    {
        protected CarouselCellItem(NSObjectFlag t) : base(t)
        {
        }

        /// <summary>
        /// The native handle constructor lets the runtime wrap an existing native item in this
        /// managed class.
        /// </summary>
        protected internal CarouselCellItem(IntPtr handle) : base(handle)
        {
        }

        public CarouselCellItem()
        {
        }

        public CarouselCellItem(NSCoder coder) : base(coder)
        {
        }

        public CarouselCellItem(string nibNameOrNull, NSBundle nibBundleOrNull) : base(nibNameOrNull, nibBundleOrNull)
        {
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
