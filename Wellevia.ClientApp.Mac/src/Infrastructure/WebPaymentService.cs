using System;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Microsoft.AppCenter.Analytics;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Constants;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Views.Popups;
using WebKit;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public partial class WebPaymentService : IWebPaymentService
    {
        /// <summary>
        /// Shared by every payment popup. TrySetResult lets only the first outcome complete it, so
        /// a later close or redirect cannot overwrite a result already set.
        /// </summary>
        private TaskCompletionSource<PaymentResult> _taskCompletionSource;

        /// <summary>
        /// The payment popup shown; a redirect to the result closes it.
        /// </summary>
        private WebPopupViewModel _popup;

        /// <summary>
        /// Raised with the result URL as the sender, not the service, so handlers must read the URL
        /// from the sender argument.
        /// </summary>
        public event EventHandler PaymentPageRedirected;

        public void CompletePayment(string resultUrl)
        {
            // With no subscriber there is no popup to hand the URL to. The payment is then
            // finished as failed, carrying the URL, so the caller is not left waiting.
            if (PaymentPageRedirected == null)
            {
                MvxLog.Instance.Error("Expected Popup was not opened while processing payment URL {0}", resultUrl);
                _taskCompletionSource.TrySetResult(new PaymentResult(false, resultUrl));
                return;
            }

            PaymentPageRedirected(resultUrl, EventArgs.Empty);
        }

        public void PayAtWebPageInBrowser(string url)
        {
            // The popup gets a callback rather than the task itself, so it awaits whatever the
            // shared completion source holds when it asks.
            async Task<PaymentResult> GetPaymentResult()
            {
                return await _taskCompletionSource.Task;
            }
            
            var popup = new WebPopupViewModel(url, null);
            _popup = popup;
            // Subscribe before showing, so a redirect that arrives while the popup opens still
            // finds a handler.
            PaymentPageRedirected += Popup_PaymentPageRedirected;

            ShowPopup(popup).ContinueWith(closed => PopupClosedHandler());
        }

        /// <summary>
        /// Closing the popup completes with a default result. If a redirect already set one, this
        /// call has no effect.
        /// </summary>
        private void PopupClosedHandler()
        {
            _taskCompletionSource.TrySetResult(new PaymentResult());
        }

        /// <summary>
        /// Opens the payment page in the popup and completes with the page's outcome.
        /// </summary>
        public Task<PaymentResult> PayAtWebPageEmbeded(string url)
        {
            _taskCompletionSource = new TaskCompletionSource<PaymentResult>();
            PayAtWebPageInBrowser(url);
            return _taskCompletionSource.Task;
        }

        /// <summary>
        /// The payment page redirected to its result URL (the sender): the checkout's cancel address
        /// ends it as cancelled, as closing the popup does; else it succeeded unless the URL reports
        /// a cancel or an error.
        /// </summary>
        private void Popup_PaymentPageRedirected(object sender, EventArgs e)
        {
            PaymentPageRedirected -= Popup_PaymentPageRedirected;
            var resultUrl = sender as string ?? string.Empty;
            var cancelled = resultUrl.StartsWith(Mvx.IoCProvider.Resolve<AppLinks>().StripeCheckoutCancel, StringComparison.OrdinalIgnoreCase);
            var failed = resultUrl.IndexOf("cancel", StringComparison.OrdinalIgnoreCase) >= 0
                || resultUrl.IndexOf("error", StringComparison.OrdinalIgnoreCase) >= 0;
            _taskCompletionSource.TrySetResult(cancelled ? new PaymentResult() : new PaymentResult(!failed, resultUrl));
            _popup?.CompletionSource?.TrySetResult(!failed);
        }

        /// <summary>
        /// Shows the page through the dialog service (WebViewPopup); the task ends when the popup closes.
        /// </summary>
        private static Task<bool> ShowPopup(WebPopupViewModel popup)
        {
            return Mvx.IoCProvider.Resolve<IDialogService>().ShowPopup(popup);
        }
    }
}
