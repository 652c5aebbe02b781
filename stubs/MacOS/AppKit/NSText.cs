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
        public event EventHandler TextDidBeginEditing;
        public event EventHandler TextDidEndEditing;

        public virtual string Value { get; set; } = string.Empty;
        public virtual string String { get => Value; set => Value = value; }
        public virtual NSTextAlignment Alignment { get; set; }
        public virtual NSFont Font { get; set; }
        public virtual NSColor TextColor { get; set; }
        public virtual NSColor BackgroundColor { get; set; }
        public virtual bool DrawsBackground { get; set; }
        public virtual bool Editable { get; set; } = true;
        public virtual bool Selectable { get; set; } = true;
        public virtual bool RichText { get; set; }
        public virtual bool FieldEditor { get; set; }
        public virtual bool VerticallyResizable { get; set; }
        public virtual bool HorizontallyResizable { get; set; }
        public virtual CGSize MaxSize { get; set; }
        public virtual CGSize MinSize { get; set; }
        public virtual NSRange SelectedRange { get; set; }

        public virtual void SelectAll(NSObject sender) => SelectedRange = new NSRange(0, Value?.Length ?? 0);
        public virtual void SizeToFit() { }

        /// <summary>Raises TextDidChange, as typing into the view would.</summary>
        public void NotifyTextDidChange() => TextDidChange?.Invoke(this, EventArgs.Empty);
        protected void NotifyEditing(bool began) => (began ? TextDidBeginEditing : TextDidEndEditing)?.Invoke(this, EventArgs.Empty);
    }
}
