using Foundation;
using System.CodeDom.Compiler;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	[Register ("SubscriptionInfoViewController")]
	partial class SubscriptionInfoViewController
	{
		[Outlet]
		AppKit.NSButton btnManageSubscriptions { get; set; }


		[Outlet]
		AppKit.NSTextField lblSubscripitionType { get; set; }


		[Outlet]
		AppKit.NSTextField lblSubscriptionExpiry { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
