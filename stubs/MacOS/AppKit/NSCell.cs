// Stand-in for AppKit (macOS host, not available here): NSCell, the value and looks behind a control.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSCell : NSObject
    {
        public NSCell() { }
        public NSCell(string aString) { StringValue = aString; }
        public NSCell(NSImage image) { Image = image; }
        public NSCell(IntPtr handle) : base(handle) { }
        public NSCell(NSCoder coder) : base(coder) { }
        protected NSCell(NSObjectFlag t) : base(t) { }

        private string _stringValue = string.Empty;
        private NSAttributedString _attributedStringValue;

        /// <summary>The plain text of the cell's value; setting it drops the attributes.</summary>
        public virtual string StringValue { get => _stringValue; set { _stringValue = value ?? string.Empty; _attributedStringValue = null; } }
        public virtual string Title { get => StringValue; set => StringValue = value; }
        /// <summary>The value with its attributes, stored as is (its text is the cell's StringValue).</summary>
        public virtual NSAttributedString AttributedStringValue
        {
            get => _attributedStringValue ?? new NSAttributedString(_stringValue);
            set { _attributedStringValue = value; _stringValue = value?.Value ?? string.Empty; }
        }
        public virtual NSFont Font { get; set; }
        public virtual NSTextAlignment Alignment { get; set; }
        public virtual NSLineBreakMode LineBreakMode { get; set; }
        public virtual NSBackgroundStyle BackgroundStyle { get; set; }
        public virtual NSCellStateValue State { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public virtual bool Editable { get; set; }
        public virtual bool Selectable { get; set; }
        public virtual bool Bordered { get; set; }
        public virtual bool Wraps { get; set; }
        public virtual bool UsesSingleLineMode { get; set; }
        public virtual NSImage Image { get; set; }
        public virtual NSControlSize ControlSize { get; set; }
        public virtual NSView ControlView { get; set; }
        public virtual CGSize CellSize => CGSize.Empty;

        public virtual CGRect TitleRectForBounds(CGRect theRect) => theRect;
        public virtual CGSize CellSizeForBounds(CGRect bounds) => bounds.Size;
        public virtual void DrawWithFrame(CGRect cellFrame, NSView inView) { }
        public virtual void DrawInteriorWithFrame(CGRect cellFrame, NSView inView) { }
        public virtual void EditWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, NSEvent theEvent) { }
        public virtual void SelectWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, nint selStart, nint selLength) { }

        /// <summary>Clicks the control the cell stands for: a control performs its click, another view gets a mouse down.</summary>
        public virtual void PerformClick(NSObject sender)
        {
            if (ControlView is NSControl control)
                control.PerformClick(sender);
            else
                ControlView?.MouseDown(null);
        }
    }
}
