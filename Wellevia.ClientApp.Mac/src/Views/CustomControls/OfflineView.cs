/*
 * Displays an offline notice whose title, description and retry label come from AppResource, and
 * binds its clickable view to the ReconnectCommand of an OfflineStateViewModel. Only the
 * parameterless constructor loads the OfflineView nib and sets up texts and binding. Views created
 * from a handle or an archive skip both, and their outlets and texts must be set elsewhere.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.Views;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("OfflineView")]
    public class OfflineView : MvxView
    {
        /// <summary>
        /// Made in code: loads the interface file named after the view, which connects its outlets.
        /// </summary>
        public OfflineView()
        {
            // Passing this as owner connects the nib's outlets to this instance; the top-level
            // objects array is discarded.
            NSBundle.MainBundle.LoadNibNamed(nameof(OfflineView), this, out _);
            // Must follow the nib load, because Initialize writes to outlets that stay null until
            // the nib has connected them.
            Initialize();
        }

        public OfflineView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public OfflineView(NSCoder coder) : base(coder)
        {
        }

        [Outlet]
        AppKit.NSTextField lblButton { get; set; }

        [Outlet]
        AppKit.NSTextField lblDescription { get; set; }

        [Outlet]
        AppKit.NSTextField lblTitle { get; set; }

        [Outlet]
        ViewWithCommand viewCommand { get; set; }

        /// <summary>
        /// Sets the view up once its outlets are connected: its texts and its button's command.
        /// </summary>
        private void Initialize()
        {
            InitializeBindings();
        }

        private void InitializeBindings()
        {
            // The set resolves against this view's DataContext, which is expected to be an
            // OfflineStateViewModel.
            var set = this.CreateBindingSet<OfflineView, Wellevia.ClientApp.Core.ViewModels.OfflineStateViewModel>();

            // The texts are set once from resources and are not bound, so later culture changes do
            // not reach them.
            lblTitle.StringValue = AppResource.OfflineState_YouAreOffline;

            lblDescription.StringValue = AppResource.OfflineState_PleaseCheckYourConnection;

            lblButton.StringValue = AppResource.OfflineState_TryAgain;

            // Clicking the view runs ReconnectCommand once the binding has been applied.
            set.Bind(viewCommand)
                .For(v => v.Command)
                .To(vm => vm.ReconnectCommand);

            // Nothing declared on the set is active until Apply runs.
            set.Apply();
        }


        private void ReleaseDesignerOutlets()
        {
            if (lblButton != null)
            {
                lblButton.Dispose();
                lblButton = null;
            }

            if (lblDescription != null)
            {
                lblDescription.Dispose();
                lblDescription = null;
            }

            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }

            if (viewCommand != null)
            {
                viewCommand.Dispose();
                viewCommand = null;
            }
        }
    }
}
