// Stand-in for AppKit (macOS host, not available here): NSTableCellView, a table cell with a text field and an image view.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSTableCellView : NSView
    {
        public NSTableCellView() { }
        public NSTableCellView(CGRect frameRect) : base(frameRect) { }
        public NSTableCellView(IntPtr handle) : base(handle) { }
        public NSTableCellView(NSCoder coder) : base(coder) { }
        protected NSTableCellView(NSObjectFlag t) : base(t) { }

        public virtual NSTextField TextField { get; set; }
        public virtual NSBackgroundStyle BackgroundStyle { get; set; }
    }
}
