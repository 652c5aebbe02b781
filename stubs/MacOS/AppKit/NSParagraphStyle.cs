// Stand-in for AppKit (macOS host, not available here): NSParagraphStyle, alignment and spacing of a paragraph.
using System;
using Foundation;

namespace AppKit
{
    public class NSParagraphStyle : NSObject
    {
        public NSParagraphStyle() { }
        public NSParagraphStyle(IntPtr handle) : base(handle) { }
        protected NSParagraphStyle(NSObjectFlag t) : base(t) { }

        public virtual NSTextAlignment Alignment { get; set; } = NSTextAlignment.Natural;
        public virtual NSLineBreakMode LineBreakMode { get; set; } = NSLineBreakMode.ByWordWrapping;
        public virtual nfloat LineSpacing { get; set; }
    }
}
