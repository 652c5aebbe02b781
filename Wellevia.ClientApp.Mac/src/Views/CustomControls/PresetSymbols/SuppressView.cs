/*
 * Plain view that swallows scroll-wheel and mouse-down events: both overrides are empty and do not
 * call the base, so these events stop here instead of passing on to the next responder.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols
{
    [Register(nameof(SuppressView))]
    public class SuppressView : NSView
    {
        public SuppressView(CGRect frameRect) : base(frameRect)
        {
        }

        public SuppressView()
        {
        }

        public SuppressView(NSCoder coder) : base(coder)
        {
        }

        protected internal SuppressView(IntPtr handle) : base(handle)
        {
        }

        protected SuppressView(NSObjectFlag t) : base(t)
        {
        }

        public override void ScrollWheel(NSEvent theEvent)
        {
            
        }

        public override void MouseDown(NSEvent theEvent)
        {
           
        }

        private void ReleaseDesignerOutlets()
        {
            
        }
    }
}
