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
        }

        public MvxTableCellView(IntPtr handle)
            : base(handle)
        {
        }

        public MvxTableCellView(CGRect frame)
            : base(frame)
        {
        }

        public MvxTableCellView(NSCoder coder)
            : base(coder)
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
