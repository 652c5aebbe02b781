/*
 * Another registered collection view item, under the name CarouselOfflineCellItem, that adds
 * nothing to NSCollectionViewItem and forwards each of its five constructors to the matching base
 * constructor.
 */
using System;
using Foundation;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.Carousel
{
    [Register("CarouselOfflineCellItem")]
    public class CarouselOfflineCellItem : NSCollectionViewItem
    {
        protected CarouselOfflineCellItem(NSObjectFlag t) : base(t)
        {
        }

        protected internal CarouselOfflineCellItem(IntPtr handle) : base(handle)
        {
        }

        public CarouselOfflineCellItem()
        {
        }

        public CarouselOfflineCellItem(NSCoder coder) : base(coder)
        {
        }

        public CarouselOfflineCellItem(string nibNameOrNull, NSBundle nibBundleOrNull) : base(nibNameOrNull, nibBundleOrNull)
        {
        }
    }
}
