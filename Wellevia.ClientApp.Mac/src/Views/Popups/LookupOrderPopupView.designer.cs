using Foundation;
using System.CodeDom.Compiler;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	[Register ("LookupOrderPopupView")]
	partial class LookupOrderPopupView
	{
		[Outlet]
		AppKit.NSTextField DiscriptionLabel { get; set; }


		[Outlet]
		AppKit.NSButton ExitButton { get; set; }


		[Outlet]
		AppKit.NSView LookupOrderButton { get; set; }


		[Outlet]
		AppKit.NSTextField OrderLabel { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.RoundedTextFields.RoundedTextField OrderTextField { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.WelleviaTextField OrderTextValidator { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewContent { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
