// Stand-in for MvvmCross's Mac platform (not served): a table cell view with a binding context;
// the table source sets its row's item as DataContext.
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;

namespace MvvmCross.Platforms.Mac.Binding.Views
{
    public class MvxTableCellView : NSTableCellView, IMvxBindingContextOwner
    {
        public MvxTableCellView()
        {
            BindingContext = new MvxBindingContext();
        }

        public MvxTableCellView(IntPtr handle)
            : base(handle)
        {
            BindingContext = new MvxBindingContext();
        }

        public MvxTableCellView(CGRect frame)
            : base(frame)
        {
            BindingContext = new MvxBindingContext();
        }

        public MvxTableCellView(NSCoder coder)
            : base(coder)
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
