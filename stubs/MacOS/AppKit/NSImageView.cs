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

        public static NSImageView FromImage(NSImage image) => new NSImageView { Image = image };

        public virtual NSImage Image { get; set; }
        public virtual NSImageScale ImageScaling { get; set; }
        public virtual bool Editable { get; set; }
        public virtual bool Animates { get; set; }
        public virtual NSColor ContentTintColor { get; set; }
    }
}
