// Stand-in for AppKit (macOS host, not available here): NSActionCell, a cell with a target and action.
using System;
using Foundation;

namespace AppKit
{
    public class NSActionCell : NSCell
    {
        public NSActionCell() { }
        public NSActionCell(string aString) : base(aString) { }
        public NSActionCell(NSImage image) : base(image) { }
        public NSActionCell(IntPtr handle) : base(handle) { }
        public NSActionCell(NSCoder coder) : base(coder) { }
        protected NSActionCell(NSObjectFlag t) : base(t) { }
    }
}
