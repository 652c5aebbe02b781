/*
 * Shows a message popup built from a MessagePopupViewModel, so ViewModel must be of that type.
 * InitializeCustomViews loads an icon from the view model's image name and centres it.
 * InitializeBindings creates the OK button in its container and binds the title, message, button
 * texts, OK visibility and both commands to the view model.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Serilog;
using CoreGraphics;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    public partial class MessagePopupView : BasePopupView
    {
        /// <summary>
        /// Holds the name looked up with NSImage.ImageNamed, so it names an image resource.
        /// </summary>
        private string _imagePath;

        private RoundedButton _okButton;  

        public MessagePopupView() : base(nameof(MessagePopupView))
        {
        }

        /// <summary>
        /// The base popup uses this designer outlet as its content view.
        /// </summary>
        protected override Views.CustomControls.ViewWithCommand ViewContent => viewContent;

        public string ImagePath
        {
            get => _imagePath;
            set
            {
                _imagePath = value;
            }
        }

		protected override void InitializeCustomViews()
		{
            Log.Information($"- {nameof(MessagePopupView)} -");
            // The icon comes from the view model's ImagePath; it is only read here.
            ImagePath = ((MessagePopupViewModel)ViewModel).ImagePath;
            // A null or empty name leaves the icon without an image, so the centring step below is
            // skipped.
            icon.Image = string.IsNullOrEmpty(_imagePath) ? null : NSImage.ImageNamed(_imagePath);
			// Centres the icon at its image's natural size within the frame from the layout.
			if (icon.Image != null)
				icon.Frame = new CGRect(icon.Frame.X + (icon.Frame.Width - icon.Image.Size.Width) / 2, icon.Frame.Y + (icon.Frame.Height - icon.Image.Size.Height) / 2, icon.Image.Size.Width, icon.Image.Size.Height);
		}

		protected override void InitializeBindings()
		{
			base.InitializeBindings();

		    // The button is added to a container, so its size comes from the container.
		    _okButton = new RoundedButton();
            okButtonContainer.AddSubviewFillXY(_okButton);

            var bindingSet = this.CreateBindingSet<MessagePopupView, MessagePopupViewModel>();

            bindingSet.Bind(_okButton).For(control => control.StringValue).To(viewModel => viewModel.OkButtonText);
            bindingSet.Bind(_okButton).For(control => control.Command).To(viewModel => viewModel.OkCommand);
            // The container's Hidden is bound rather than the button's, so hiding it hides the
            // button along with its space.
            bindingSet.Bind(okButtonContainer).For(control => control.Hidden).To(viewModel => viewModel.IsOkVisible).WithConversion(new BoolInvertionConverter());

		    bindingSet.Bind(titleLabel).For(control => control.StringValue).To(viewModel => viewModel.Title);
            bindingSet.Bind(messageLabel).For(control => control.StringValue).To(viewModel => viewModel.Message);
            // The cancel text goes to a separate label, while the command below goes to closeBtn;
            // the label and the button are different controls.
            bindingSet.Bind(closeLabel).For(control => control.StringValue).To(viewModel => viewModel.CancelButtonText);
            bindingSet.Bind(closeBtn).For(btn => btn.Command).To(viewModel => viewModel.CancelCommand);
			bindingSet.Apply();
		}
	}
}
