using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Contracts;
using Wellevia.ClientApp.Core.Services.Theme;
using Wellevia.ClientApp.Core.ViewModels.Popups;
using Wellevia.ClientApp.Mac.Binding;
using Wellevia.ClientApp.Mac.Resources;
using Wellevia.ClientApp.Mac.ViewTemplates;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Buttons;
using Serilog;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    public partial class MessagePopupView : BasePopupView
    {
        private string _imagePath;

        private RoundedButton _okButton;  

        protected override Views.CustomControls.ViewWithCommand ViewContent => viewContent;

        public string ImagePath
        {
            set
            {
                _imagePath = value;
            }
        }

		protected override void InitializeCustomViews()
		{
            // Set before the popup is shown, so this popup animates faster than the default
            // duration.
            this.Popup.ForceAnimationDuration = 0.15f;
            Log.Information($"- {Constants.MessagePopupViewNativeInitializationLabel} -");
            // _imagePath must be set through ImagePath before this runs, because it is only read
            // here.
            icon.Image = ClientImagesProvider.GetIcon(_imagePath);
			// Centres the icon at its image's natural size within the frame from the layout.
			icon.Frame = icon.Image.Size.WithCenterIn(icon.Frame);
		}

		protected override void InitializeBindings()
		{
			base.InitializeBindings();

		    // Width and height are zero and the button is added to a container, so its size comes
		    // from the container.
		    _okButton = new RoundedButton(
		        new RoundedButtonParameters(0, 0, ThemeService.Current.CommandsRoundedButtonBackgroundColors, ThemeService.Current.CommandsRoundedButtonTextColors, Core.Resources.Constants.OkLabel, ViewModel.OkCommand));
            okButtonContainer.AddSubview(_okButton);

            var bindingSet = this.CreateBindingSet<MessagePopupView, MessagePopup>();

		    bindingSet.Bind(titleLabel).For(control => control.StringValue).To(viewModel => viewModel.Title);
            bindingSet.Bind(messageLabel).For(control => control.StringValue).To(viewModel => viewModel.Message);
            bindingSet.Bind(closeLabel).For(control => control.StringValue).To(viewModel => viewModel.CloseLabel);
            bindingSet.Bind(closeBtn).To(viewModel => viewModel.CloseCommand);
            // While CancelEnabled is false the close button cannot dismiss the popup.
            bindingSet.Bind(closeBtn).For(btn => btn.Enabled).To(vm => vm.CancelEnabled);
            bindingSet.Bind(titleLabel).For(ViewA11YHelper.A11yIdentifierKey).To(viewModel => viewModel.AccessibilityLabel).WithConversion(new A11yIdentifierConverter(), $"{AccessibilityIdentifiers.MsgPopupTitle}");
			bindingSet.Apply();
		}
	}
}
