// Stand-in for AppKit (macOS host, not available here): NSTextFieldDelegate, overridable callbacks of a text field.
using System;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    public class NSTextFieldDelegate : NSObject, INSTextFieldDelegate
    {
        public NSTextFieldDelegate() { }
        public NSTextFieldDelegate(IntPtr handle) : base(handle) { }
        protected NSTextFieldDelegate(NSObjectFlag t) : base(t) { }

        public virtual void Changed(NSNotification notification) { }
        public virtual void EditingBegan(NSNotification notification) { }
        public virtual void EditingEnded(NSNotification notification) { }
    }
}
