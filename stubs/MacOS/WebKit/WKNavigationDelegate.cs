// Stand-in for WebKit (macOS host, not available here): WKNavigationDelegate, callbacks of page loads.
using System;
using Foundation;

namespace WebKit
{
	public class WKNavigationDelegate : NSObject, IWKNavigationDelegate
	{
		public WKNavigationDelegate() { }
		protected WKNavigationDelegate(NSObjectFlag t) : base(t) { }

		public virtual void DidFinishNavigation(WKWebView webView, WKNavigation navigation) { }
	}
}
