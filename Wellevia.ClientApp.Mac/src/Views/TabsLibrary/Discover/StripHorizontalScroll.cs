/*
 * A paging scroll view for a strip whose wheel scrolling can be switched off and that reports each
 * completed layout to listeners through an event.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;
using Wellevia.ClientApp.Mac.Views.Base;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
    [Register("StripHorizontalScroll")]
    public class StripHorizontalScroll : BaseScrollViewWithPaging
    {
        public StripHorizontalScroll(CGRect frameRect) : base(frameRect)
        {
        }

        protected StripHorizontalScroll(NSObjectFlag t) : base(t)
        {
        }

        protected internal StripHorizontalScroll(IntPtr handle) : base(handle)
        {
        }

        public StripHorizontalScroll() : base()
        {
        }

        public StripHorizontalScroll(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Raised after each layout pass of the strip.
        /// </summary>
        public event EventHandler OnRelayout;

        /// <summary>
        /// A disabled strip does not scroll.
        /// </summary>
        public bool Enabled { get; set; } = true;

        public override void ScrollWheel(NSEvent theEvent)
        {
            // When disabled, the wheel event is dropped here instead of being passed to the base,
            // so wheel input does not move the strip.
            if (Enabled)
                base.ScrollWheel(theEvent);
        }

        public override void Layout()
        {
            // The event fires after the base layout, so listeners see the updated frames.
            base.Layout();
            OnRelayout?.Invoke(this, EventArgs.Empty);
        }
    }
}
