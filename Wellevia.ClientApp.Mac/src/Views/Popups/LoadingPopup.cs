/*
 * A popup that shows a label whose text follows LoadingPopupViewModel.Title through a one-binding
 * MvvmCross set. The base popup class supplies the popup behaviour, and the two override hooks
 * below are where this view adds its own setup. Only the binding hook does any work.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Extensions;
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

        [Outlet]
        private NSTextField lbl { set; get; }

        [Outlet]
        private NSProgressIndicator progress { set; get; }

        [Outlet]
        private ViewWithCommand viewContent { set; get; }

        #endregion

        #region Constructors

        /// <summary>
        /// The class name is handed to BasePopupView, the same name the Register attribute uses.
        /// </summary>
        public LoadingPopup() : base(nameof(LoadingPopup))
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Empty because the outlets need no extra setup.
        /// </summary>
        protected override void InitializeCustomViews()
        {
        }

        protected override void InitializeBindings()
        {
            var dataVisibility = this.CreateBindingSet<LoadingPopup, LoadingPopupViewModel>();
            dataVisibility.Bind(lbl).For(v => v.StringValue).To(vm => vm.Title);
            // The label binding takes effect only once Apply runs.
            dataVisibility.Apply();
        }

        #endregion
    }
}
