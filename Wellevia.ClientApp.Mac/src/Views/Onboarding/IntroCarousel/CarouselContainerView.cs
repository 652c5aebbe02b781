/*
 * Scrolls the carousel in fixed steps by moving its own bounds origin when the wheel reports no
 * precise deltas, as a classic mouse wheel does; precise trackpad scrolling goes to the default
 * NSView handling.
 */
using System;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.Onboarding.IntroCarousel
{
    [Register(nameof(CarouselContainerView))]
    public class CarouselContainerView : NSView
    {
        private const int ScrollingVerticalDelta = 20;

        public CarouselContainerView(IntPtr handle)
            : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public CarouselContainerView(NSCoder coder)
            : base(coder)
        {
        }

        public override void ScrollWheel(NSEvent theEvent)
        {
            if (!theEvent.HasPreciseScrollingDeltas)
            {
                if (theEvent.ScrollingDeltaY < 0)
                {
                    // A negative delta raises the bounds origin by 20 points, one fixed step
                    // however far the wheel turned.
                    Bounds = new CoreGraphics.CGRect(Bounds.X, Bounds.Y + ScrollingVerticalDelta, Bounds.Width, Bounds.Height);
                }
                else if (theEvent.ScrollingDeltaY > 0)
                {
                    Bounds = new CoreGraphics.CGRect(Bounds.X, Bounds.Y - ScrollingVerticalDelta, Bounds.Width, Bounds.Height);
                }

                // Returning here keeps the base class from scrolling this event too.
                return;
            }

            base.ScrollWheel(theEvent);
        }
    }
}
