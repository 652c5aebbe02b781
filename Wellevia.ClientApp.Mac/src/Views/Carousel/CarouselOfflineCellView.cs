/*
 * A plain NSView registered as CarouselOfflineCellView with no content of its own; the exported
 * initWithCoder: constructor lets it be loaded from a nib.
 */
using System;
using Foundation;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.Carousel
{
    [Register("CarouselOfflineCellView")]
    public class CarouselOfflineCellView : NSView
    {
        public CarouselOfflineCellView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public CarouselOfflineCellView(NSCoder coder) : base(coder)
        {
        }

        private void Initialize()
        {
        }
    }
}
