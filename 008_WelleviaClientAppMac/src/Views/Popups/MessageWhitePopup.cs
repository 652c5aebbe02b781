using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	public partial class MessageWhitePopup : BasePopupView
	{
		/// <summary>
		/// Kept so the popup can tell which dialog variant it is showing.
		/// </summary>
		private MessageWhiteViewModel.DialogType _currentDialogType;
	}
}
