using Foundation;
using System.CodeDom.Compiler;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	[Register ("SubscriptionInfoWindow")]
	partial class SubscriptionInfoWindow
	{
		
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
