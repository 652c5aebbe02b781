/*
 * Popup that asks for an order id. Text typed into OrderTextField is bound to the view model's
 * OrderId, a rounded button built in code runs OkCommand, and the exit button runs CancelCommand.
 */
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Validation.Converters;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
using Wellevia.ClientApp.Mac.TextViews.ValidationViews;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	public partial class LookupOrderPopupView : BasePopupView
	{
		public LookupOrderPopupView() : base(nameof(LookupOrderPopupView))
		{
		}

		protected override ViewWithCommand ViewContent => viewContent;

		private ValidationTextView validationView_Name;
		private RoundedButton _btnLookupOrder;
		private SingleValidationMessageConverter _validationConverter;

		/// <summary>
		/// The look-up button is built in code inside its placeholder; the exit button cancels.
		/// </summary>
		protected override void InitializeCustomViews()
		{
			// The button must exist before InitializeBindings binds its Command; if the bindings
			// ran first, the binding target would be null.
			_btnLookupOrder = new RoundedButton();
			LookupOrderButton.AddSubviewFillXY(_btnLookupOrder);
			// The view model is cast again on each click, and a null CancelCommand is skipped.
			ExitButton.Activated += (sender, e) => ((LookupOrderPopupViewModel)ViewModel).CancelCommand?.Execute();
		}

		protected override void InitializeBindings()
		{
			var set = this.CreateBindingSet<LookupOrderPopupView, LookupOrderPopupViewModel>();
			set.Bind(OrderTextField).For(v => v.StringValue).To(vm => vm.OrderId);
			set.Bind(_btnLookupOrder).For(v => v.Command).To(vm => vm.OkCommand);
			set.Apply();
		}
	}
}
