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
        public virtual CGSize TextContainerInset { get; set; }
        public virtual bool AutomaticLinkDetectionEnabled { get; set; }
        public virtual bool AllowsUndo { get; set; }
        public virtual NSDictionary LinkTextAttributes { get; set; }
        public virtual NSColor InsertionPointColor { get; set; }

        public virtual void InsertText(NSObject insertString) => Value += insertString?.ToString();
    }
}
