/*
 * Web payment contract: an embedded page returning a PaymentResult, or an external browser, plus a
 * redirect event and completion by result URL.
 */
using System;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IWebPaymentService
    {
        Task<PaymentResult> PayAtWebPageEmbeded(string url);
        void PayAtWebPageInBrowser(string url);
        event EventHandler PaymentPageRedirected;
        void CompletePayment(string resultUrl);
    }
}
