// Stand-in for AppKit (macOS host, not available here): NSTextField, a label or an editable text box.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSTextField : NSControl
    {
        public NSTextField() { }
        public NSTextField(CGRect frameRect) : base(frameRect) { }
        public NSTextField(IntPtr handle) : base(handle) { }
        public NSTextField(NSCoder coder) : base(coder) { }
        protected NSTextField(NSObjectFlag t) : base(t) { }

        /// <summary>
        /// No event is ever raised in this stub; AppKit raises them as the user edits the text.
        /// </summary>
        public event EventHandler Changed;
        public event EventHandler EditingBegan;
        public event EventHandler EditingEnded;

        protected override NSCell CreateCell() => new NSTextFieldCell();


        public virtual INSTextFieldDelegate Delegate { get; set; }
        public virtual bool Editable { get => Cell.Editable; set => Cell.Editable = value; }
        public virtual bool Selectable { get => Cell.Selectable; set => Cell.Selectable = value; }
        public virtual bool Bordered { get => Cell.Bordered; set => Cell.Bordered = value; }
        public virtual bool DrawsBackground { get; set; }
        public virtual NSColor BackgroundColor { get; set; } = NSColor.TextBackgroundColor;
        public virtual NSColor TextColor { get; set; } = NSColor.ControlText;
        public virtual string PlaceholderString { get; set; }
        public virtual NSAttributedString PlaceholderAttributedString { get; set; }
        public virtual nint MaximumNumberOfLines { get; set; }
        public virtual nfloat PreferredMaxLayoutWidth { get; set; }
        public virtual NSTextFieldBezelStyle BezelStyle { get; set; }

        /// <summary>
        /// Empty in this stub; AppKit selects all of the field's text.
        /// </summary>
        public virtual void SelectText(NSObject sender) { }
    }

    public enum NSTextFieldBezelStyle
    {
        Square = 0,
        Rounded = 1,
    }
}
