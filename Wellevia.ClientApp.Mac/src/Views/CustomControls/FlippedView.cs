/*
 * NSView whose coordinate system is flipped, so y grows downward from the top-left corner and
 * subviews and drawing are laid out from top to bottom; it adds nothing else.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("FlippedView")]
    public class FlippedView : NSView
    {
        public FlippedView(CGRect frameRect) : base(frameRect)
        {
        }

        protected FlippedView(NSObjectFlag t) : base(t)
        {
        }

        protected internal FlippedView(System.IntPtr handle) : base(handle)
        {
        }

        public FlippedView()
        {
        }

        public FlippedView(NSCoder coder) : base(coder)
        {
        }

        public override bool IsFlipped => true;
    }
}
