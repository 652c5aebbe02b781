// Stand-in for MvvmCross's Mac platform (not served): an NSView with a binding context; its
// DataContext is the object its bindings read.
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;

namespace MvvmCross.Platforms.Mac.Binding.Views
{
    public class MvxView : NSView, IMvxBindingContextOwner
    {
        public MvxView()
        {
        }

        public MvxView(IntPtr handle)
            : base(handle)
        {
        }

        public MvxView(NSCoder coder)
            : base(coder)
        {
        }

        public MvxView(CGRect frame)
            : base(frame)
        {
        }

        protected MvxView(NSObjectFlag t)
            : base(t)
        {
        }

        public IMvxBindingContext BindingContext { get; set; } = new MvxBindingContext();

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                BindingContext?.ClearAllBindings();
            base.Dispose(disposing);
        }
    }
}
