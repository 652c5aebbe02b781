/*
 * Same image view as the fill variant, but the layer gravity fits the whole image inside the
 * bounds with its aspect kept, leaving empty margins instead of cropping.
 */
using System;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("ImageFitAspectView")]
    public class ImageFitAspectView : ImageFillAspectView
    {

        public ImageFitAspectView()
        {
        }

        public ImageFitAspectView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ImageFitAspectView(NSCoder coder) : base(coder)
        {
        }

        protected override string ContentsGravity
        {
            get => "resizeAspect";
        }
    }
}
