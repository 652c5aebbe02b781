/*
 * Runs the PIN verification screen. A one-time password field is built in code, and labels,
 * clickable texts and commands are bound to PinVerificationViewModel. Two view properties take the
 * view model's validation message and submit state and push them onto controls. InitializeBindings
 * binds _oneTimePasswordView, so it relies on InitializeCustomViews having created it first.
 */
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.PhoneVerification;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	public partial class PinVerificationView : BaseViewController
	{
		public PinVerificationView() : base(nameof(PinVerificationView))
		{
		}

		/// <summary>
		/// Built in code and placed into viewPlaceholderPIN, which has no outlet of its own type.
		/// </summary>
		private OneTimePasswordView _oneTimePasswordView;
		private string _pinValidationMessage;
		private bool _canSubmit;

		/// <summary>
		/// The validation message and its icon show only while there is a message.
		/// </summary>
		public string PinValidationMessage
		{
			get => _pinValidationMessage;
			set
			{
				_pinValidationMessage = value;
				// A null message is shown as empty text.
				txtFldPinValidationMessage.StringValue = value ?? string.Empty;
				// One IsNullOrEmpty result hides both the text and its icon, so null and "" behave
				// alike.
				txtFldPinValidationMessage.Hidden = btnImageValidation.Hidden = string.IsNullOrEmpty(value);
			}
		}

		public bool CanSubmit
		{
			get => _canSubmit;
			set
			{
				_canSubmit = value;
				// The binding to the view model's CanSubmit drives this setter, so the submit
				// view's Enabled state follows the view model.
				viewCommandSubmit.Enabled = value;
			}
		}

		/// <summary>
		/// The PIN field is built in code inside its placeholder; Enter in it submits the PIN.
		/// </summary>
		protected override void InitializeCustomViews()
		{
			_oneTimePasswordView = new OneTimePasswordView();
			viewPlaceholderPIN.AddSubviewFillXY(_oneTimePasswordView);
			// The SubmitCommand read here is the one Enter runs, the same command the submit view
			// is bound to.
			_oneTimePasswordView.SetActionOnEnterKey(((PinVerificationViewModel)ViewModel).SubmitCommand);
			lblNavigationCancel.StringValue = AppResource.Cancel;
		}

		protected override void InitializeBindings()
		{
			base.InitializeBindings();

			var set = this.CreateBindingSet<PinVerificationView, PinVerificationViewModel>();
			set.Bind(lblNavigationTitle).For(v => v.StringValue).To(vm => vm.HeaderTitleText);
			set.Bind(txtFldTitle).For(v => v.StringValue).To(vm => vm.TitleText);
			set.Bind(txtFldDescription).For(v => v.StringValue).To(vm => vm.DescriptionText);
			set.Bind(txtFldSubmit).For(v => v.StringValue).To(vm => vm.SubmitBtnText);
			// The target property is given by name string, so it must match the control's property
			// name.
			set.Bind(txtSendAgain).For(nameof(CustomAreaClickableTextField.Source)).To(vm => vm.SendAgainSource);
			set.Bind(txtPhoneReenter).For(nameof(CustomAreaClickableTextField.Source)).To(vm => vm.PhoneReenterSource);
			set.Bind(viewCommandSubmit).For(nameof(ViewWithCommand.Command)).To(vm => vm.SubmitCommand);
			set.Bind(viewCommandNavigationCancel).For(nameof(ViewWithCommand.Command)).To(vm => vm.CancelCommand);
			set.Bind(_oneTimePasswordView).For(nameof(OneTimePasswordView.StringValue)).To(vm => vm.PinCode);
			// Binding to this view runs the PinValidationMessage and CanSubmit setters, which then
			// update the controls.
			set.Bind(this).For(v => v.PinValidationMessage).To(vm => vm.PinCodeValidationMessage);
			set.Bind(this).For(v => v.CanSubmit).To(vm => vm.CanSubmit);
			set.Apply();
		}
	}
}
