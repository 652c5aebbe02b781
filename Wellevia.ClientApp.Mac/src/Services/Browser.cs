using System;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.Services.Essentials;

namespace Wellevia.ClientApp.Mac.Services
{
    /// <summary>
    /// macOS implementation of IBrowser: the page opens in the user's default browser.
    /// </summary>
    internal class Browser : IBrowser
    {
        public Task OpenAsync(Uri uri)
        {
            NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(uri.AbsoluteUri));
            return Task.CompletedTask;
        }
    }
}
