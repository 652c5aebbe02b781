using AppKit;
using CoreGraphics;
using MvvmCross.Platforms.Mac.Binding.Views;
using MvvmCross.Platforms.Mac.Views;
using MvvmCross.Platforms.Mac.Presenters.Attributes;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using Wellevia.ClientApp.Mac.Views.Onboarding;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    public abstract partial class BaseOnboardingView : MvxViewController
    {
        public BaseOnboardingView() : base()
        {

        }

        public BaseOnboardingView(nint handle) : base ((System.IntPtr)handle)
        {

        }

        public BaseOnboardingView(Foundation.NSCoder coder) : base (coder)
        {

        }

        public BaseOnboardingView(string viewName) : base (viewName, null)
        {

        }

        public BaseOnboardingView(string viewName, Foundation.NSBundle bundle) : base (viewName, bundle)
        {

        }

        /// <summary>
        /// The window the screen is shown in; while the view is not in a window yet (ViewDidLoad),
        /// the app's main window, where the presenter shows it.
        /// </summary>
        protected NSWindow Window => View.Window ?? NSApplication.SharedApplication.MainWindow;

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();

            // Each onboarding screen puts its window back to the normal level once shown, so the
            // window no longer floats above other windows.
            Window.Level = NSWindowLevel.Normal;
            // The onboarding screens (sign-in, sign-up) have no toolbar: its tabs don't work there.
            if (Window is MainWindow mainWindow && mainWindow.BtnTabDiscover != null)
                mainWindow.BtnTabDiscover.Enabled = mainWindow.BtnTabYou.Enabled = mainWindow.BtnTabSearch.Enabled = false;
        }
    }
}
