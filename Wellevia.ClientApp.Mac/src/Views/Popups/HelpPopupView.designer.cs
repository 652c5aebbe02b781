using Foundation;
using System.CodeDom.Compiler;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	[Register ("HelpPopupView")]
	partial class HelpPopupView
	{
		[Outlet]
		AppKit.NSButton btnClose { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand btnTutorial { get; set; }


		[Outlet]
		AppKit.NSImageView imgTutorialsLabel { get; set; }


		[Outlet]
		AppKit.NSTextField lblHelpTitle { get; set; }


		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewContent { get; set; }


		[Outlet]
		WebKit.WKWebView webView { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (webView != null) {
				webView.Dispose ();
				webView = null;
			}
		}
	}
}
