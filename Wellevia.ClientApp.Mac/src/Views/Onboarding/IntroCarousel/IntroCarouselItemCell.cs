/*
 * Shows one onboarding carousel slide: an image and two labels filled from an
 * OnboardingCarouselItem, with the image optionally hidden. SetupView fills the outlets once and
 * later calls leave the cell unchanged, while SetImageVisibility can still toggle the image at any
 * time.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Core.Models;
using SkiaSharp.Views.Mac;
using System;

namespace Wellevia.ClientApp.Mac.Views.Onboarding.IntroCarousel
{
    [Register(nameof(IntroCarouselItemCell))]
    public class IntroCarouselItemCell : NSView
    {
        private bool _isSetUp;

        [Outlet] private NSImageView coverImg { get; set; }
        [Outlet] private NSTextField lbl1 { get; set; }
        [Outlet] private NSTextField lbl2 { get; set; }

        public IntroCarouselItemCell(IntPtr handle)
            : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public IntroCarouselItemCell(NSCoder coder)
            : base(coder)
        {
        }

        private void Initialize()
        {
        }

        public void SetupView(OnboardingCarouselItem model, bool isImageVisible)
        {
            // A cell that is already set up keeps its first model, so a different model passed in
            // later is ignored.
            if (_isSetUp)
            {
                return;
            }

            Initialize();
            SetImageVisibility(isImageVisible);
            // The image is looked up by name among the app's resources using the landscape path; a
            // name that matches nothing gives a null image and an empty view.
            coverImg.Image = NSImage.ImageNamed(model.LandscapeImagePath);
            lbl1.AttributedStringValue = new NSAttributedString(model.Title);
            lbl2.AttributedStringValue = new NSAttributedString(model.Description);

            _isSetUp = true;
        }

        public void SetImageVisibility(bool isVisible)
        {
            coverImg.Hidden = !isVisible;
        }

        void ReleaseDesignerOutlets()
        {
            if (coverImg != null)
            {
                coverImg.Dispose();
                coverImg = null;
            }

            if (lbl1 != null)
            {
                lbl1.Dispose();
                lbl1 = null;
            }

            if (lbl2 != null)
            {
                lbl2.Dispose();
                lbl2 = null;
            }
        }
    }
}
