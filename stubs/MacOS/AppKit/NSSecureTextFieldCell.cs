// Stand-in for AppKit (macOS host, not available here): NSSecureTextFieldCell, the cell of a password field.
using System;
using Foundation;

namespace AppKit
{
    public class NSSecureTextFieldCell : NSTextFieldCell
    {
        public NSSecureTextFieldCell() { }
        public NSSecureTextFieldCell(string aString) : base(aString) { }
        public NSSecureTextFieldCell(NSImage image) : base(image) { }
        public NSSecureTextFieldCell(IntPtr handle) : base(handle) { }
        public NSSecureTextFieldCell(NSCoder coder) : base(coder) { }
        protected NSSecureTextFieldCell(NSObjectFlag t) : base(t) { }
    }
}
