// Stand-in for AppKit (macOS host, not available here): NSMutableParagraphStyle, a paragraph style that can be changed.
using System;
using Foundation;

namespace AppKit
{
    public class NSMutableParagraphStyle : NSParagraphStyle
    {
        public NSMutableParagraphStyle() { }
        public NSMutableParagraphStyle(IntPtr handle) : base(handle) { }
        protected NSMutableParagraphStyle(NSObjectFlag t) : base(t) { }
    }
}
