// Stand-in for AppKit (macOS host, not available here): NSImageView, a view showing an image.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSImageView : NSControl
    {
        public NSImageView() { }
        public NSImageView(CGRect frameRect) : base(frameRect) { }
        public NSImageView(IntPtr handle) : base(handle) { }
        public NSImageView(NSCoder coder) : base(coder) { }
        protected NSImageView(NSObjectFlag t) : base(t) { }

        public virtual NSImage Image { get; set; }
        public virtual NSImageScale ImageScaling { get; set; }
        public virtual bool Editable { get; set; }
    }
}
