/*
 * Holds the store's subscription-management address and a lazily created web browser service for
 * the subscription info view.
 */
using System;
using AppKit;
using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
	public partial class SubscriptionInfoViewController : NSViewController
	{
		private const string SubscriptionManagementPage = "itms://apps.apple.com/account/subscriptions";

		private readonly Lazy<IWebBrowserService> _webBrowserService;
	}
}
