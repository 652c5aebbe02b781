using Foundation;
using System.CodeDom.Compiler;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	[Register ("MessageWhitePopup")]
	partial class MessageWhitePopup
	{
		[Outlet]
		AppKit.NSButton img { get; set; }


		[Outlet]
		AppKit.NSTextField lblBtnNegative { get; set; }


		[Outlet]
		AppKit.NSTextField lblBtnPositive { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField lblMessage { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField lblTitle { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewCommandNegative { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewCommandPositive { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewContent { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewOverImage { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
