// Stand-in for MvvmCross's Mac platform (not served): a collection view item with a binding
// context; its DataContext is the item it shows.
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;

namespace MvvmCross.Platforms.Mac.Binding.Views
{
    public class MvxCollectionViewItem : NSCollectionViewItem, IMvxBindingContextOwner
    {
        public MvxCollectionViewItem()
        {
        }

        public MvxCollectionViewItem(IntPtr handle)
            : base(handle)
        {
        }

        public MvxCollectionViewItem(NSCoder coder)
            : base(coder)
        {
        }

        public MvxCollectionViewItem(string nibName, NSBundle bundle)
            : base(nibName, bundle)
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
