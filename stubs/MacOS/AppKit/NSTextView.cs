// Stand-in for AppKit (macOS host, not available here): NSTextView, a multi-line (rich) text view.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public delegate bool NSTextViewLink(NSTextView textView, NSObject link, nuint charIndex);

    public class NSTextView : NSText
    {
        public NSTextView() { }
        public NSTextView(CGRect frameRect) : base(frameRect) { }
        public NSTextView(IntPtr handle) : base(handle) { }
        public NSTextView(NSCoder coder) : base(coder) { }
        protected NSTextView(NSObjectFlag t) : base(t) { }

        public virtual NSTextViewLink LinkClicked { get; set; }
        public virtual NSObject WeakDelegate { get; set; }
    }
}
