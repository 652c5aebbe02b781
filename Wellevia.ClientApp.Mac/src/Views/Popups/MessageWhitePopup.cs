/*
 * Generic two-button message popup. The title, the message and both button captions are bound from
 * the view model. The positive and negative command views run OkCommand and CancelCommand. The
 * negative button and its caption are hidden when the view model says the cancel button is not
 * visible.
 */
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Views;
using Wellevia.ClientApp.Mac.Converters;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	/// <summary>
	/// Also the view the presenter finds for a message navigated to (not shown through the dialog service).
	/// </summary>
	[MvxViewFor(typeof(MessageWhiteViewModel))]
	public partial class MessageWhitePopup : BasePopupView
	{
		public MessageWhitePopup() : base(nameof(MessageWhitePopup))
		{
		}

		protected override ViewWithCommand ViewContent => viewContent;

		private MessageWhiteViewModel.DialogType _currentDialogType;

		protected override void InitializeBindings()
		{
			var viewModel = (MessageWhiteViewModel)ViewModel;
			_currentDialogType = viewModel.CurrentDialogType;

			var set = this.CreateBindingSet<MessageWhitePopup, MessageWhiteViewModel>();
			set.Bind(lblTitle).For(v => v.StringValue).To(vm => vm.Title);
			set.Bind(lblMessage).For(v => v.StringValue).To(vm => vm.Message);
			set.Bind(lblBtnPositive).For(v => v.StringValue).To(vm => vm.ContinueLabel);
			set.Bind(lblBtnNegative).For(v => v.StringValue).To(vm => vm.CancelLabel);
			set.Bind(viewCommandPositive).For(v => v.Command).To(vm => vm.OkCommand);
			set.Bind(viewCommandNegative).For(v => v.Command).To(vm => vm.CancelCommand);
			// BoolInvertionConverter flips the flag for Hidden, so IsCancelButtonVisible true
			// gives Hidden false and the button shows. The caption below uses the same conversion,
			// so the two stay in step.
			set.Bind(viewCommandNegative).For(v => v.Hidden).To(vm => vm.IsCancelButtonVisible).WithConversion(new BoolInvertionConverter());
			set.Bind(lblBtnNegative).For(v => v.Hidden).To(vm => vm.IsCancelButtonVisible).WithConversion(new BoolInvertionConverter());
			set.Apply();
		}
	}
}
