// Stand-in for WebKit (macOS host, not available here): WKWebView. No browser engine here: a load records the page and
// reports the finished navigation to the delegate; scripts have no engine to run in and give no result.
using System;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;

namespace WebKit
{
	public class WKWebView : NSView
	{
		private NSUrl _url;

		public WKWebView() { }
		public WKWebView(CGRect frame, WKWebViewConfiguration configuration) : base(frame) { Configuration = configuration; }
		public WKWebView(IntPtr handle) : base(handle) { }
		public WKWebView(NSCoder coder) : base(coder) { }
		protected WKWebView(NSObjectFlag t) : base(t) { }

		public virtual WKWebViewConfiguration Configuration { get; } = new WKWebViewConfiguration();
		public virtual IWKNavigationDelegate NavigationDelegate { get; set; }
		public virtual string Title { get; private set; }
		public virtual string Html { get; private set; }
		public virtual bool IsLoading { get; private set; }

		/// <summary>The page address; setting it loads the page.</summary>
		public virtual NSUrl Url
		{
			get => _url;
			set => LoadRequest(new NSUrlRequest(value));
		}

		public virtual WKNavigation LoadRequest(NSUrlRequest request)
		{
			_url = request?.Url;
			Html = null;
			return Finish();
		}

		public virtual WKNavigation LoadHtmlString(string htmlString, NSUrl baseUrl)
		{
			_url = baseUrl;
			Html = htmlString;
			return Finish();
		}

		public virtual WKNavigation Reload() => Finish();
		public virtual void StopLoading() => IsLoading = false;

		public virtual Task<NSObject> EvaluateJavaScriptAsync(string javascript) => Task.FromResult<NSObject>(null);

		private WKNavigation Finish()
		{
			var navigation = new WKNavigation();
			IsLoading = true;
			BeginInvokeOnMainThread(() =>
			{
				IsLoading = false;
				(NavigationDelegate as WKNavigationDelegate)?.DidFinishNavigation(this, navigation);
			});
			return navigation;
		}
	}
}
