using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	public partial class PinVerificationView : BaseViewController
	{
		/// <summary>
		/// Built in code and placed into viewPlaceholderPIN, which has no outlet of its own type.
		/// </summary>
		private OneTimePasswordView _oneTimePasswordView;
		private string _pinValidationMessage;
		private bool _canSubmit;
	}
}
