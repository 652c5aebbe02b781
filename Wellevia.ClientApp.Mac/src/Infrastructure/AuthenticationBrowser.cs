/*
 * Runs one browser sign-in step in a popup window. It opens a WebViewPopup on the start URL in a
 * new window, stores a fresh completion source and the end URL in the shared
 * SocialLoginCompletionSourceHolder, and awaits that source. Closing the popup or cancelling the
 * token completes it with UserCancel, and the window is closed once any result arrives.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using IdentityModel.OidcClient.Browser;
using WebKit;
using AppKit;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Views.Popups;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class AuthenticationBrowser : IBrowser
    {
        private readonly SocialLoginCompletionSourceHolder _socialLoginCompletionSourceHolder;

        public AuthenticationBrowser(SocialLoginCompletionSourceHolder socialLoginHandler)
        {
            _socialLoginCompletionSourceHolder = socialLoginHandler;
        }

        /// <summary>
        /// Closes the first application window whose content is a WebViewPopup, which need not be
        /// the window InvokeAsync opened if several popups are open.
        /// </summary>
        private void PopupCloseHandler()
        {
            var popup = NSApplication.SharedApplication.Windows?.FirstOrDefault(c => c.ContentViewController is WebViewPopup);
            popup?.Close();
        }

        private void CloseWindow(NSWindow popup, bool closeReason)
        {
            if (closeReason)
                popup.Close();
        }

        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            var completionSource = new TaskCompletionSource<BrowserResult>();
            // Each call replaces the holder's previous source, so only the latest sign-in's source
            // is held.
            _socialLoginCompletionSourceHolder.CompletionSource = completionSource;

            var cancelled = new BrowserResult { ResultType = BrowserResultType.UserCancel };
            var popupView = new WebViewPopup { ViewModel = new WebPopupViewModel(options.StartUrl, null) };
            // The page was closed before it reached the end URL: the sign-in is cancelled.
            popupView.PopupClosed = (closedPopup, isCompleted) =>
            {
                completionSource.TrySetResult(cancelled);
                this.PopupCloseHandler();
            };
            // TrySetResult lets the popup close and the cancellation race: whichever comes first
            // sets the result, and the other is ignored.
            cancellationToken.Register(() => completionSource.TrySetResult(cancelled));
            var popup = new NSWindow { ContentViewController = popupView };
            var screenWidth = NSScreen.MainScreen.VisibleFrame.Width;
            var screenHeight = NSScreen.MainScreen.VisibleFrame.Height;

            var popupWidth = 640;
            var popupHeight = 720;

            // Centres the frame in the visible area, e.g. a 1440x900 area gives X = 400 and Y =
            // 90; Center() below repositions the window again.
            var X = (int)((screenWidth - popupWidth) / 2);
            var Y = (int)((screenHeight - popupHeight) / 2);

            popup.SetFrame(new CGRect(X, Y, popupWidth, popupHeight), false);
            popup.MakeKeyAndOrderFront(null);

            popup.StyleMask |= NSWindowStyle.Resizable;
            popup.MovableByWindowBackground = true;

            popup.SetFrame(new CGRect(X, Y, 640, 720), true, true);
            popup.Center();

            _socialLoginCompletionSourceHolder.EndUrlMask = options.EndUrl;

            // Waits until the completion source is given a result or the call is cancelled.
            var result = await completionSource.Task;

            this.CloseWindow(popup, true);

            return result;
        }
    }
}
