// Stand-in for AppKit (macOS host, not available here): NSTextFieldCell, the cell of a text field.
using System;
using Foundation;

namespace AppKit
{
    public class NSTextFieldCell : NSActionCell
    {
        public NSTextFieldCell() { }
        public NSTextFieldCell(string aString) : base(aString) { }
        public NSTextFieldCell(NSImage image) : base(image) { }
        public NSTextFieldCell(IntPtr handle) : base(handle) { }
        public NSTextFieldCell(NSCoder coder) : base(coder) { }
        protected NSTextFieldCell(NSObjectFlag t) : base(t) { }

        /// <summary>
        /// These only store values, while in AppKit they change how the cell draws its text.
        /// </summary>
        public virtual NSColor TextColor { get; set; }
        public virtual NSColor BackgroundColor { get; set; }
        public virtual bool DrawsBackground { get; set; }
        public virtual string PlaceholderString { get; set; }
        public virtual NSAttributedString PlaceholderAttributedString { get; set; }
    }
}
