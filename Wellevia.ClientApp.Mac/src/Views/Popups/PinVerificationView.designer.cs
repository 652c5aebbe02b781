using Foundation;
using System.CodeDom.Compiler;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	[Register ("PinVerificationView")]
	partial class PinVerificationView
	{
		[Outlet]
		AppKit.NSBox boxBtnSubmit { get; set; }


		[Outlet]
		AppKit.NSButton btnImageValidation { get; set; }


		[Outlet]
		AppKit.NSTextField lblNavigationCancel { get; set; }


		[Outlet]
		AppKit.NSTextField lblNavigationTitle { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField txtFldDescription { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField txtFldPinValidationMessage { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField txtFldSubmit { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField txtFldTitle { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.TextViews.CustomAreaClickableTextField txtPhoneReenter { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.TextViews.CustomAreaClickableTextField txtSendAgain { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewCommandNavigationCancel { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewCommandSubmit { get; set; }


		[Outlet]
		AppKit.NSView viewPlaceholderPIN { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
