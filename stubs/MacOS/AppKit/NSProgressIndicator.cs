// Stand-in for AppKit (macOS host, not available here): NSProgressIndicator, a spinner or progress bar.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSProgressIndicator : NSView
    {
        public NSProgressIndicator() { }
        public NSProgressIndicator(CGRect frameRect) : base(frameRect) { }
        public NSProgressIndicator(IntPtr handle) : base(handle) { }
        public NSProgressIndicator(NSCoder coder) : base(coder) { }
        protected NSProgressIndicator(NSObjectFlag t) : base(t) { }

        public virtual double MinValue { get; set; }
        public virtual double MaxValue { get; set; } = 100;
        public virtual double DoubleValue { get; set; }
        public virtual bool IsAnimating { get; private set; }
        public virtual NSControlSize ControlSize { get; set; }
    }
}
