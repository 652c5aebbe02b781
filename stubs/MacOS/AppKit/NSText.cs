// Stand-in for AppKit (macOS host, not available here): NSText, the base of editable text views.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSText : NSView
    {
        public NSText() { }
        public NSText(CGRect frameRect) : base(frameRect) { }
        public NSText(IntPtr handle) : base(handle) { }
        public NSText(NSCoder coder) : base(coder) { }
        protected NSText(NSObjectFlag t) : base(t) { }

        public event EventHandler TextDidChange;

        public virtual string Value { get; set; } = string.Empty;
        public virtual string String { get => Value; set => Value = value; }
        public virtual NSTextAlignment Alignment { get; set; }
        public virtual NSFont Font { get; set; }
        public virtual NSColor TextColor { get; set; }
        public virtual NSColor BackgroundColor { get; set; }
        public virtual bool DrawsBackground { get; set; }
        public virtual bool Editable { get; set; } = true;
        public virtual bool Selectable { get; set; } = true;
        public virtual CGSize MaxSize { get; set; }
        public virtual CGSize MinSize { get; set; }
        public virtual NSRange SelectedRange { get; set; }

        public virtual void SelectAll(NSObject sender) => SelectedRange = new NSRange(0, Value?.Length ?? 0);
        /// <summary>
        /// This leaves the frame alone in this stub; AppKit resizes the view to fit its text within
        /// MinSize and MaxSize.
        /// </summary>
        public virtual void SizeToFit() { }
    }
}
