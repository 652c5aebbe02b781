using Wellevia.ClientApp.Core.Validation.Converters;
using Wellevia.ClientApp.Mac.TextViews.ValidationViews;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	public partial class LookupOrderPopupView : BasePopupView
	{
		/// <summary>
		/// Created in code, unlike the outlets in the designer file.
		/// </summary>
		private ValidationTextView validationView_Name;
		private RoundedButton _btnLookupOrder;
		/// <summary>
		/// Reduces a set of validation results to one message for OrderTextValidator.
		/// </summary>
		private SingleValidationMessageConverter _validationConverter;
	}
}
