using AppKit;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels.Popups;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Utilities;
using Wellevia.ClientApp.Mac.Views.Controls;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    [Register(nameof(LoadingPopup))]
    public class LoadingPopup : BasePopupView
    {
        #region Properties

        protected override ViewWithCommand ViewContent => viewContent;

        /// <summary>
        /// A clear content background lets only the label and spinner show over whatever is behind
        /// the popup.
        /// </summary>
        protected override NSColor ContentBackgroundColor => NSColor.Clear;

        /// <summary>
        /// Whether a click outside dismisses the overlay is read from the app styles, not fixed
        /// here.
        /// </summary>
        protected override bool CancelOnTouchOutside => AppStyles.Instance.IsOverlayPopupCancelableOnTouchOutside;

        [Outlet]
        private NSTextField lbl { set; get; }

        [Outlet]
        private NSProgressIndicator progress { set; get; }

        [Outlet]
        private ViewWithCommand viewContent { set; get; }

        #endregion

        #region Overrides

        protected override void InitializeCustomViews()
        {
        }

        protected override void InitializeBindings()
        {
            // Binds against the shared PopupViewModel; the spinner hides when IsProgressHidden is
            // true.
            var dataVisibility = this.CreateBindingSet<LoadingPopup, PopupViewModel>();
            dataVisibility.Bind(lbl).For(v => v.StringValue).To(vm => vm.Text);
            dataVisibility.Bind(progress).BindHidden().To(vm => vm.IsProgressHidden);
            dataVisibility.Apply();
        }

        #endregion
    }
}
