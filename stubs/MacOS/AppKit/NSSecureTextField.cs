// Stand-in for AppKit (macOS host, not available here): NSSecureTextField, a password field.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSSecureTextField : NSTextField
    {
        public NSSecureTextField() { }
        public NSSecureTextField(CGRect frameRect) : base(frameRect) { }
        public NSSecureTextField(IntPtr handle) : base(handle) { }
        public NSSecureTextField(NSCoder coder) : base(coder) { }
        protected NSSecureTextField(NSObjectFlag t) : base(t) { }

        protected override NSCell CreateCell() => new NSSecureTextFieldCell();
    }
}
