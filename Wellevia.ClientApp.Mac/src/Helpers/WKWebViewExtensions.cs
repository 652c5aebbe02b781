/*
 * Static holder for WKWebView extension methods; it declares no members.
 */
using Foundation;
using WebKit;
using Microsoft.AppCenter.Analytics;

namespace Wellevia.ClientApp.Mac.Helpers
{
    public static class WKWebViewExtensions
    {
    }
}
