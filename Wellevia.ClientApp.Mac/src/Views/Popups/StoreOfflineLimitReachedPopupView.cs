/*
 * Builds the popup's content in code, hands it to the base popup class as its content view, and
 * binds the two labels' texts and the button's command to the view model. The bindings use the
 * fields set while building, so the views must be created before the bindings are initialized; the
 * base class decides when each step runs.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// Tells the user that the limit of scores stored offline is reached: title, message and an OK
    /// button, which closes it. It has no nib: its views are built in code, one under the other.
    /// </summary>
    [Register(nameof(StoreOfflineLimitReachedPopupView))]
    public class StoreOfflineLimitReachedPopupView : BasePopupView
    {
        private ViewWithCommand _viewContent;
        private NSTextField _titleLabel;
        private NSTextField _messageLabel;
        private RoundedButton _okButton;

        public StoreOfflineLimitReachedPopupView() : base(nameof(StoreOfflineLimitReachedPopupView))
        {
        }

        /// <summary>
        /// Null until InitializeCustomViews has run.
        /// </summary>
        protected override ViewWithCommand ViewContent => _viewContent;

        protected override void InitializeCustomViews()
        {
            // The title is the only label with its own font, bold at 16 points.
            _titleLabel = new NSTextField { Editable = false, Bordered = false, DrawsBackground = false, Font = NSFont.BoldSystemFontOfSize(16) };
            _messageLabel = new NSTextField { Editable = false, Bordered = false, DrawsBackground = false };
            // Only the button caption is fixed here; the title and message come from bindings.
            _okButton = new RoundedButton { StringValue = AppResource.Ok };

            var stack = new NSStackView { Orientation = NSUserInterfaceLayoutOrientation.Vertical };
            stack.AddArrangedSubview(_titleLabel);
            stack.AddArrangedSubview(_messageLabel);
            stack.AddArrangedSubview(_okButton);
            _viewContent = new ViewWithCommand();
            _viewContent.AddSubviewFillXY(stack);
            View.AddSubviewFillXY(_viewContent);
        }

        protected override void InitializeBindings()
        {
            var set = this.CreateBindingSet<StoreOfflineLimitReachedPopupView, StoreOfflineLimitReachedPopupViewModel>();
            set.Bind(_titleLabel).For(v => v.StringValue).To(vm => vm.Title);
            set.Bind(_messageLabel).For(v => v.StringValue).To(vm => vm.Message);
            // Pressing OK only runs the view model's OkCommand; the view does nothing else itself.
            set.Bind(_okButton).For(v => v.Command).To(vm => vm.OkCommand);
            set.Apply();
        }
    }
}
