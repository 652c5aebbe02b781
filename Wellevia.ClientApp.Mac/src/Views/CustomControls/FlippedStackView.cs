/*
 * Stack view registered as FlippedStackView that reports a flipped coordinate system. Its origin
 * is at the top left, so y grows downward. Its constructors add nothing to NSStackView.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("FlippedStackView")]
    public class FlippedStackView : NSStackView
    {
        public FlippedStackView()
        {
        }

        public FlippedStackView(NSCoder coder) : base(coder)
        {

        }

        public FlippedStackView(CGRect frameRect) : base(frameRect)
        {

        }

        protected FlippedStackView(NSObjectFlag t) : base(t)
        {

        }

        /// <summary>
        /// With a flipped coordinate system, frames set in this view are measured from its top edge
        /// rather than its bottom.
        /// </summary>
        public override bool IsFlipped => true;

        protected internal FlippedStackView(IntPtr handle) : base(handle)
        {

        }
    }
}
