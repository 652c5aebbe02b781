/*
 * Holds the completion source and end URL of the current sign-in; AuthenticationBrowser sets both
 * on each InvokeAsync, replacing the previous ones.
 */
using System.Threading.Tasks;
using Foundation;
using IdentityModel.OidcClient.Browser;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class SocialLoginCompletionSourceHolder
    {
        string endUrlMask;
        TaskCompletionSource<BrowserResult> taskCompletionSource;

        public string EndUrlMask
        {
            set => this.endUrlMask = value;
        }

        public TaskCompletionSource<BrowserResult> CompletionSource
        {
            set => this.taskCompletionSource = value;
        }
    }
}
