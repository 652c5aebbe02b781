// Stand-in for AppKit (macOS host, not available here): NSSearchField, a search box.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSSearchField : NSTextField
    {
        public NSSearchField() { }
        public NSSearchField(CGRect frameRect) : base(frameRect) { }
        public NSSearchField(IntPtr handle) : base(handle) { }
        public NSSearchField(NSCoder coder) : base(coder) { }
        protected NSSearchField(NSObjectFlag t) : base(t) { }

        protected override NSCell CreateCell() => new NSTextFieldCell();
    }
}
