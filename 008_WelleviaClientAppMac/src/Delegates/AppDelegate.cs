using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using MvvmCross;
using MvvmCross.Platforms.Mac.Core;
using MvvmCross.Plugin.Messenger;
using Serilog;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Mac.Extensions;
using Task = System.Threading.Tasks.Task;

namespace Wellevia.ClientApp.Mac.Delegates
{
    /// <summary>
    /// The registered name must match the delegate class named in the app's launch settings.
    /// </summary>
    [Register("WelleViaAppDelegate")]
    public class AppDelegate : MvxApplicationDelegate<Setup, App>
    {
        /// <summary>
        /// Apple Event keyword of the direct parameter, where a get-URL event carries the link that
        /// opened the app.
        /// </summary>
        private const string KeyDirectObject = "----";
        /// <summary>
        /// Exported below so this selector can be registered as the get-URL handler; the string and
        /// the method signature must match.
        /// </summary>
        private const string UrlHandleSelectorName = "handleGetURLEvent:withReplyEvent:";

        private IMvxMessenger _messenger;
        private IAsyncMessenger _asyncMessenger;
        private ISyncProcess _syncProcess;
        private IApiBasedNotificationService _notificationService;
        private CancellationTokenSource cancelTokenSource;
        private CancellationToken _token;
        /// <summary>
        /// Lets other code wait until app start has finished.
        /// </summary>
        private readonly TaskCompletionSource<bool> _appStartFinished =
            new TaskCompletionSource<bool>();

        /// <summary>
        /// Receives user-notification callbacks and holds the notification service passed in.
        /// </summary>
        private class CustomNotificationDelegate : NSUserNotificationCenterDelegate
        {
            private readonly IApiBasedNotificationService _apiBasedNotificationService;

            internal CustomNotificationDelegate(IApiBasedNotificationService notificationService) {
                _apiBasedNotificationService = notificationService;
            }

            /// <inheritdoc />
            public override void DidActivateNotification(NSUserNotificationCenter center,
                NSUserNotification notification) {
            }

            /// <summary>
            /// Restores every minimised window, so the app shows again when a notification is
            /// activated.
            /// </summary>
            private void Deminiaturize() {
                NSApplication.SharedApplication.Windows.Where(w => w.IsMiniaturized)
                             .ForEach(w => w.Deminiaturize(this));
            }
        }

        /// <summary>
        /// Exported under the Cocoa selector so it is called before launch completes.
        /// </summary>
        [Export("applicationWillFinishLaunching:")]
        public override void WillFinishLaunching(NSNotification notification) {
        }

        /// <summary>
        /// Async void: exceptions after an await are not seen by the caller and may end the
        /// process.
        /// </summary>
        protected override async void RunAppStart(object hint = null) {
            base.RunAppStart(hint);
        }

        /// <summary>
        /// Async void like the other lifecycle handlers; AppKit does not wait for it to finish.
        /// </summary>
        public override async void DidFinishLaunching(NSNotification notification) {
        }

        public override void DidResignActive(NSNotification notification) {
        }

        public override void WillTerminate(NSNotification notification) {
        }

        public override void WillBecomeActive(NSNotification notification) {
        }

        public override void WillResignActive(NSNotification notification) {
        }

        public override void DidBecomeActive(NSNotification notification) {
        }

        private static void ConfigureAppCenterEvents() {
        }

        private void ResolveServices() {
        }

        private void StarSyncService() {
        }

        public override void WillHide(NSNotification notification) {
        }

        public override void DidUnhide(NSNotification notification) {
        }

        /// <summary>
        /// Async void: the Apple Event reply is not delayed until the awaited work ends.
        /// </summary>
        [Export(UrlHandleSelectorName)]
        public async void HandleGetURLEvent(NSAppleEventDescriptor eventDescriptor,
            NSAppleEventDescriptor replyEvent) {
        }

        public override void RegisteredForRemoteNotifications(NSApplication application, NSData deviceToken) {
        }

        public override void FailedToRegisterForRemoteNotifications(NSApplication application, NSError error) {
        }
    }
}
