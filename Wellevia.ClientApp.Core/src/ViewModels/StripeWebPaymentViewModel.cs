/*
 * Popup for a web payment between a start URL and an end URL, whose caller awaits
 * ResultCompletionSource.Task.
 */
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Exceptions;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class StripeWebPaymentViewModel : BasePopupViewModel
    {
        public TaskCompletionSource<string> ResultCompletionSource { get; } = new TaskCompletionSource<string>();

        public StripeWebPaymentViewModel(string title, string startUrl, string endUrl)
        {
            StartUrl = startUrl;
            EndUrl = endUrl;
        }
        
        public string EndUrl { get; }

        public string StartUrl { get; }

        public void Close(string resultUrl)
        {

            // SetResult throws if the task is already completed, so only the first Close succeeds.
            ResultCompletionSource.SetResult(resultUrl);
        }
    }
}
