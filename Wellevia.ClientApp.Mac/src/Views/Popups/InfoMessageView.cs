/*
 * Holds a XIB-backed info popup view with a title label, a subtitle label, an underline view and a
 * container; SetupView places a RoundedButton created in code into that container and exposes it
 * as ButtonDone.
 */
using System;

using Foundation;
using AppKit;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    [Register(nameof(InfoMessageView))]
    public class InfoMessageView : CustomViewBase<InfoMessageView>
    {
        #region Fields

        /// <summary>
        /// Null until SetupView runs, because this button is created in code and does not come from
        /// the XIB.
        /// </summary>
        private RoundedButton _doneButton;

        #endregion

        #region Properties

        [Outlet]
        private NSView btnContainer { set; get; }

        /// <summary>
        /// Gives public read-only access to the private outlet, which stays null until the XIB
        /// connects it.
        /// </summary>
        public NSTextField LblSubtitle => lblSubtitle;

        [Outlet]
        private NSTextField lblSubtitle { set; get; }

        public NSTextField LblTitle => lblTitle;

        [Outlet]
        private NSTextField lblTitle { set; get; }

        public RoundedButton ButtonDone
        {
            get => _doneButton;
            private set => _doneButton = value;
        }

        [Outlet]
        private NSView viewUnderline { set; get; }

        #endregion

        #region Constructors

        // Called when created from unmanaged code
        protected internal InfoMessageView(IntPtr handle) : base(handle)
        {
        }

        protected InfoMessageView(NSObjectFlag t) : base(t)
        {
        }

        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public InfoMessageView (NSCoder coder) : base (coder)
        {
        }

        public InfoMessageView() : base() { }

        public InfoMessageView(CoreGraphics.CGRect frameRect) : base(frameRect) { }

        #endregion

        #region Methods

        /// <summary>
        /// Needs btnContainer to be connected, so call it after the view is loaded from the XIB;
        /// each call makes a new button, and ButtonDone then refers to the newest one.
        /// </summary>
        public void SetupView()
        {
            ButtonDone = new RoundedButton();
            btnContainer.AddSubviewFillXY(ButtonDone);
        }

        #endregion
    }
}
