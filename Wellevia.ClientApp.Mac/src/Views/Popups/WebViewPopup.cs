/*
 * Shows a web page in a popup, and takes its address, title and close command from
 * WebPopupViewModel through bindings. A private navigation delegate, installed in
 * InitializeCustomViews, checks the address after each finished page load and passes payment
 * result pages on to the web payment service.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using WebKit;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    [Register(nameof(WebViewPopup))]
    public class WebViewPopup : BasePopupView, IWKUIDelegate
    {
        #region Properties
                
        protected override ViewWithCommand ViewContent => viewContent;

        [Outlet]
        private ViewWithCommand btnClose { set; get; }

        [Outlet]
        private NSImageView imgBtnClose { set; get; }

        [Outlet]
        private WelleviaTextField lblTitle { set; get; }

        [Outlet]
        private ViewWithCommand viewContent { set; get; }

        [Outlet]
        private WKWebView webView { set; get; }

        #endregion

        #region Constructors

        public WebViewPopup() : base(nameof(WebViewPopup))
        {
        }

        #endregion

        #region Overrides

        protected override void InitializeCustomViews()
        {
            // Pages still load without this delegate, but then no finished navigation reaches the
            // payment service.
            webView.NavigationDelegate = new PaymentResultNavigationDelegate();
        }

        protected override void InitializeBindings()
        {
            var bindingSet = this.CreateBindingSet<WebViewPopup, WebPopupViewModel>();
            bindingSet.Bind(webView).For(w => w.Url).To(vm => vm.Url);
            bindingSet.Bind(btnClose).For(v => v.Command).To(vm => vm.CancelCommand);
            bindingSet.Bind(lblTitle).For(v => v.StringValue).To(vm => vm.Title);
            bindingSet.Apply();
        }
        #endregion

        /// <summary>
        /// A checkout page that reaches its result address (the web checkout's success or cancel
        /// page, or the app's payment redirect) hands it to the web payment service, which ends the
        /// payment.
        /// </summary>
        private class PaymentResultNavigationDelegate : WKNavigationDelegate
        {
            public override void DidFinishNavigation(WKWebView webView, WKNavigation navigation)
            {
                // When the page has no address, this yields null and no check is made.
                var url = webView.Url?.AbsoluteString;
                var links = Mvx.IoCProvider.Resolve<AppLinks>();
                // Only the part of each result address before the first '?' is compared, as a
                // case-insensitive prefix: for a result address A?x=1, a loaded address a/done?s=2
                // still matches, because it starts with a once case is ignored.
                if (url != null && new[] { links.StripeCheckoutSuccess, links.StripeCheckoutCancel, Wellevia.ClientApp.Core.Utils.Constants.StripePayment.AppRedirectUri }
                    .Any(result => url.StartsWith(result.Split('?')[0], StringComparison.OrdinalIgnoreCase)))
                {
                    // The full address, query included, is handed over, so the payment service
                    // receives whatever parameters the result page carried.
                    Mvx.IoCProvider.Resolve<IWebPaymentService>().CompletePayment(url);
                }
            }
        }
    }
}
