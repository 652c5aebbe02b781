// Stand-in for AppKit (macOS host, not available here): NSTableRowView, the row behind a table view's cells.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSTableRowView : NSView
    {
        public NSTableRowView() { }
        public NSTableRowView(CGRect frameRect) : base(frameRect) { }
        public NSTableRowView(IntPtr handle) : base(handle) { }
        public NSTableRowView(NSCoder coder) : base(coder) { }
        protected NSTableRowView(NSObjectFlag t) : base(t) { }

        public virtual bool Selected { get; set; }
        public virtual NSColor BackgroundColor { get; set; }
        public virtual NSTableViewSelectionHighlightStyle SelectionHighlightStyle { get; set; }
    }
}
