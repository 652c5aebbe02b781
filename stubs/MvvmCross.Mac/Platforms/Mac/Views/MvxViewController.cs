// Stand-in for MvvmCross's Mac platform (not served): view controller of a view model. Its view
// model is the data context of its bindings, and the view's lifecycle drives the view model's
// (ViewCreated, ViewAppearing, ViewAppeared, ViewDisappearing, ViewDisappeared, ViewDestroy).
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Mac.Views
{
    public class MvxViewController : NSViewController, IMvxMacView
    {
        public MvxViewController()
        {
        }

        public MvxViewController(IntPtr handle)
            : base(handle)
        {
        }

        public MvxViewController(NSCoder coder)
            : base(coder)
        {
        }

        public MvxViewController(string nibName, NSBundle bundle)
            : base(nibName, bundle)
        {
        }

        public IMvxBindingContext BindingContext { get; set; } = new MvxBindingContext();

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set => DataContext = value;
        }

        /// <summary>
        /// This stub only stores the request, whereas in MvvmCross the view model is loaded from it
        /// when the view is created and no view model is set.
        /// </summary>
        public MvxViewModelRequest Request { get; set; }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            ViewModel?.ViewCreated();
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            ViewModel?.ViewAppearing();
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            ViewModel?.ViewAppeared();
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            ViewModel?.ViewDisappearing();
        }

        public override void ViewDidDisappear()
        {
            base.ViewDidDisappear();
            ViewModel?.ViewDisappeared();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ViewModel?.ViewDestroy();
                BindingContext?.ClearAllBindings();
            }
            base.Dispose(disposing);
        }
    }
}
