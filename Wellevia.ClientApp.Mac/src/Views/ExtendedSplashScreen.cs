/*
 * A view controller registered with the Objective-C runtime as ExtendedSplashScreen. Its four
 * constructors only forward to NSViewController, so it can be created in code, from a native
 * handle, from an archive or from a nib.
 */
using System;

using Foundation;
using AppKit;
using MvvmCross.Platforms.Mac.Views;
using MvvmCross;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;

namespace Wellevia.ClientApp.Mac.Views
{
    [Register ("ExtendedSplashScreen")]
    public class ExtendedSplashScreen : NSViewController
    {
        public ExtendedSplashScreen () : base ()
        {
        }

        public ExtendedSplashScreen (IntPtr handle) : base (handle)
        {
        }

        public ExtendedSplashScreen (NSCoder coder) : base (coder)
        {
        }

        public ExtendedSplashScreen (string nibNameOrNull, NSBundle nibBundleOrNull)
            : base (nibNameOrNull, nibBundleOrNull)
        {
        }
        public override void ViewWillLayout()
        {
            // This runs on each layout pass and reads View.Window, so the view must already sit in
            // a window by then.
            View.Window.IsMovableByWindowBackground = true;
        }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();
        }
    }
}
