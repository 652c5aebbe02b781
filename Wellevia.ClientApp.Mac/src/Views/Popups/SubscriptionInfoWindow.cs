using AppKit;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	public partial class SubscriptionInfoWindow : NSWindow
	{
	}
}
