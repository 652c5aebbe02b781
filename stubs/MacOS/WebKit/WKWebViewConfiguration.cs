// Stand-in for WebKit (macOS host, not available here): WKWebViewConfiguration, settings of a web view.
using Foundation;

namespace WebKit
{
	public class WKWebViewConfiguration : NSObject
	{
	}
}
