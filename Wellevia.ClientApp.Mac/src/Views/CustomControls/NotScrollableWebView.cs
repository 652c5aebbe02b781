/*
 * A web view that hands scroll-wheel events to the next responder instead of scrolling, so the
 * views around it scroll.
 */
using AppKit;
using Foundation;
using WebKit;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("NotScrollableWebView")]
    public class NotScrollableWebView  : WKWebView
    {
        public override void ScrollWheel(NSEvent theEvent)
        {
            base.NextResponder.ScrollWheel(theEvent);
        }
    }
}
