/*
 * Loads the "AuthButtonStackViewController" nib from the main bundle and gives callers the stack
 * view that the nib connects to its outlet. The outlet setter stores that stack view, and
 * AuthButtonsStackView reads View before returning it.
 */
using System;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    [Register(nameof(AuthButtonStackViewController))]
    public class AuthButtonStackViewController : NSViewController
    {
        /// <summary>
        /// Set only by the outlet setter below, so it stays null until the nib has loaded.
        /// </summary>
        private NSStackView _authBtnStackView;

        /// <summary>
        /// The stack view comes with the controller's view (from its nib), so the view is loaded first.
        /// </summary>
        public NSStackView AuthButtonsStackView => View == null ? null : _authBtnStackView;

        public AuthButtonStackViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public AuthButtonStackViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Used for pages made in code, with the nib name spelled out.
        /// </summary>
        public AuthButtonStackViewController() : base("AuthButtonStackViewController", NSBundle.MainBundle)
        {
        }

        void Initialize()
        {
        }

        [Outlet]
        private NSStackView authBtnStackView
        {
            set => _authBtnStackView = value;
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
