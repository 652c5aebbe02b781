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
            BindingContext = new MvxBindingContext();
        }

        public MvxView(IntPtr handle)
            : base(handle)
        {
            BindingContext = new MvxBindingContext();
        }

        public MvxView(NSCoder coder)
            : base(coder)
        {
            BindingContext = new MvxBindingContext();
        }

        public MvxView(CGRect frame)
            : base(frame)
        {
            BindingContext = new MvxBindingContext();
        }

        protected MvxView(NSObjectFlag t)
            : base(t)
        {
            BindingContext = new MvxBindingContext();
        }

        public IMvxBindingContext BindingContext { get; set; }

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
