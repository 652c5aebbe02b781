// Stand-in for WebKit (macOS host, not available here): WKNavigation, one page load.
using Foundation;

namespace WebKit
{
	public class WKNavigation : NSObject
	{
	}
}
