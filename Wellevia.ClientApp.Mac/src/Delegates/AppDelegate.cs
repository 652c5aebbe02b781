/*
 * Runs the macOS app's lifecycle on top of MvvmCross. At launch it registers a handler for get-URL
 * Apple events, resolves services and installs a notification center delegate, waits for the app
 * start task, runs the startup steps, and then starts a background sync loop that WillTerminate
 * cancels. _appStartFinished is the gate the parts share: RunAppStart completes it whether the
 * start succeeded or failed, and both DidFinishLaunching and each incoming link wait on it before
 * doing work that needs the first screen. Notification and activation events are forwarded to the
 * notification service only when it is the API-based kind.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using MvvmCross;
using MvvmCross.Platforms.Mac.Core;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using ObjCRuntime;
using Serilog;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Models.OneSignal;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Mac.Extensions;
using Task = System.Threading.Tasks.Task;

namespace Wellevia.ClientApp.Mac.Delegates
{
    [Register("WelleViaAppDelegate")]
    public class AppDelegate : MvxApplicationDelegate<Setup, App>
    {
        /// <summary>
        /// Apple event keyword of the event's direct parameter, which for a get-URL event holds the
        /// URL; HandleGetURLEvent packs it into a number.
        /// </summary>
        private const string KeyDirectObject = "----";
        /// <summary>
        /// Objective-C selector shared by the handler registration and the Export on
        /// HandleGetURLEvent; the two must match or the event reaches no method.
        /// </summary>
        private const string UrlHandleSelectorName = "handleGetURLEvent:withReplyEvent:";

        private IMvxMessenger _messenger;
        private IAsyncMessenger _asyncMessenger;
        private ISyncProcess _syncProcess;
        /// <summary>
        /// Null when the registered INotificationService is not API-based; every use goes through
        /// ?. so those forwards are then skipped.
        /// </summary>
        private IApiBasedNotificationService _notificationService;
        private CancellationTokenSource cancelTokenSource;
        private CancellationToken _token;
        /// <summary>
        /// Completed by RunAppStart; awaited by DidFinishLaunching and by each handled link, so
        /// that work waits for the start task even when a link arrives first.
        /// </summary>
        private readonly TaskCompletionSource<bool> _appStartFinished =
            new TaskCompletionSource<bool>();

        /// <summary>
        /// Handles a click on a delivered user notification: it restores minimized windows, then
        /// hands the notification's id, title, body and link to the notification service.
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
                Deminiaturize();
                // The notification's id and link come in its user info.
                var info = notification.UserInfo;
                // Id falls back to the notification's own identifier when user info has none; Link
                // stays null when it is absent.
                _apiBasedNotificationService?.OnNotificationReceived(new OneSignalNotificationModel {
                    Id = info?[NotificationConstants.Id]?.ToString() ?? notification.Identifier,
                    Title = notification.Title,
                    Body = notification.InformativeText,
                    Link = info?[NotificationConstants.DeepLinkKey]?.ToString()
                });
            }

            private void Deminiaturize() {
                // This delegate is passed as the sender of each window's deminiaturize call.
                NSApplication.SharedApplication.Windows.Where(w => w.IsMiniaturized)
                             .ForEach(w => w.Deminiaturize(this));
            }
        }

        [Export("applicationWillFinishLaunching:")]
        public override void WillFinishLaunching(NSNotification notification) {
            // Registered before launch completes, so a URL that opens the app is caught too; the
            // handler then waits for the app start before acting.
            NSAppleEventManager.SharedAppleEventManager.SetEventHandler(this, new Selector(UrlHandleSelectorName),
                AEEventClass.Internet, AEEventID.GetUrl);
        }

        protected override async void RunAppStart(object hint = null) {
            // The base starts the app; the await below only tracks the start task, and only when
            // the registered app start is an AsyncAppStart that has one.
            base.RunAppStart(hint);
            try {
                // The first screen is shown once the start task has finished.
                if (Mvx.IoCProvider.TryResolve(out IMvxAppStart appStart) && appStart is AsyncAppStart asyncAppStart && asyncAppStart.StartTask != null) {
                    await asyncAppStart.StartTask;
                }
            }
            catch (System.Exception e) {
                Log.Error(e, "App start failed");
            }
            // Reached after success, after a logged failure, or when there is no task, so a failed
            // start still releases the waiters.
            _appStartFinished.TrySetResult(true);
        }

        public override async void DidFinishLaunching(NSNotification notification) {
            // The base runs the setup and the app start.
            base.DidFinishLaunching(notification);
            // Runs before the await, so the services and the notification delegate are in place
            // while the start runs.
            ResolveServices();
            await _appStartFinished.Task;
            // Order matters: startup steps run only after the first screen, and syncing starts
            // only after them.
            await RunStartup();
            StarSyncService();
        }

        public override void DidResignActive(NSNotification notification) {
            // Forwarded to the notification service; skipped when it is not API-based.
            _notificationService?.OnBecomeInactive();
        }

        public override void WillTerminate(NSNotification notification) {
            // Ends the sync loop: the pending delay throws TaskCanceledException, which is
            // swallowed, and the loop condition then stops it.
            cancelTokenSource?.Cancel();
        }

        public override void WillBecomeActive(NSNotification notification) {
        }

        public override void WillResignActive(NSNotification notification) {
        }

        public override void DidBecomeActive(NSNotification notification) {
            _notificationService?.OnBecomeActive();
        }

        private static void ConfigureAppCenterEvents() {
        }

        /// <summary>
        /// Runs the startup steps (at the install's first start RunOnInstall opens the app link
        /// that led to the install), then marks the first start done; a failed step is logged and
        /// the app goes on.
        /// </summary>
        private async Task RunStartup() {
            var deviceSettings = Mvx.IoCProvider.Resolve<IDeviceSettings>();
            try {
                await Mvx.IoCProvider.Resolve<IStartup>().Run();
            }
            catch (System.Exception e) {
                Log.Error(e, "Startup steps failed");
            }
            // Set whether or not the steps succeeded.
            deviceSettings.IsFirstRun = false;
        }

        private void ResolveServices() {
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _asyncMessenger = Mvx.IoCProvider.Resolve<IAsyncMessenger>();
            _syncProcess = Mvx.IoCProvider.Resolve<ISyncProcess>();
            // The as cast gives null when the service is another kind; the delegate below is still
            // installed and then forwards nothing.
            _notificationService = Mvx.IoCProvider.Resolve<INotificationService>() as IApiBasedNotificationService;
            NSUserNotificationCenter.DefaultUserNotificationCenter.Delegate = new CustomNotificationDelegate(_notificationService);
        }

        /// <summary>
        /// Syncs with the server now and then every AppSettings.SyncInterval minutes, until the app
        /// terminates.
        /// </summary>
        private void StarSyncService() {
            cancelTokenSource = new CancellationTokenSource();
            _token = cancelTokenSource.Token;
            // Runs off the main thread; each pass awaits a full sync, then waits the interval.
            // With SyncInterval 15, a pass starts about every 15 minutes plus the sync's own
            // duration.
            Task.Run(async () => {
                while (!_token.IsCancellationRequested) {
                    try {
                        await _syncProcess.Start();
                        await Task.Delay(System.TimeSpan.FromMinutes(AppSettings.SyncInterval), _token);
                    }
                    catch (TaskCanceledException) {
                    }
                    catch (System.Exception e) {
                        // A failure in the sync or the delay is logged and the loop continues; the
                        // delay for that pass is skipped.
                        Log.Warning(e, "Sync failed");
                    }
                }
            });
        }

        public override void WillHide(NSNotification notification) {
        }

        public override void DidUnhide(NSNotification notification) {
        }

        [Export(UrlHandleSelectorName)]
        public async void HandleGetURLEvent(NSAppleEventDescriptor eventDescriptor,
            NSAppleEventDescriptor replyEvent) {
            // Packs the four characters into a uint with the first in the highest byte, the
            // four-character code form that Apple event keywords take.
            var keyword = (uint)(KeyDirectObject[0] << 24 | KeyDirectObject[1] << 16 | KeyDirectObject[2] << 8 | KeyDirectObject[3]);
            var url = eventDescriptor.ParamDescriptorForKeyword(keyword).StringValue;
            Log.Information("App link {Url}", url);
            var parser = Mvx.IoCProvider.Resolve<IUrlLinkParser>();
            // Null parameters skip the sign-in check below and fall through to navigation.
            var parameters = parser.GetParamsFromLink(url);
            // The link opens once the first screen is shown.
            await _appStartFinished.Task;
            // A sign-in link (the magic link's) carries the one-time token that signs in.
            if (parameters != null && parameters.TryGetValue(Core.Utils.Constants.ShareLinkParserKeys.AuthToken, out var authToken)) {
                // Signs in with the link's token and returns without navigating to the link.
                await Mvx.IoCProvider.Resolve<ISignInManager>().LoginWithAuthToken(authToken, null);
                return;
            }
            // Any other link is turned into a navigation target and opened.
            var link = await parser.GetNavLinkAsync(url);
            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(link);
        }

        /// <summary>
        /// Turns the token bytes into lower-case hex, two digits per byte: the bytes 0A FF give
        /// "0aff".
        /// </summary>
        public override void RegisteredForRemoteNotifications(NSApplication application, NSData deviceToken) {
            // The install's push token (hex), which the notification service registers.
            Mvx.IoCProvider.Resolve<IDeviceSettings>().DeviceToken = string.Concat(deviceToken.ToArray().Select(b => b.ToString("x2")));
            // Reads the stored value back, so the service gets the same string that was saved.
            _notificationService?.OnRegisteredForNotifications(Mvx.IoCProvider.Resolve<IDeviceSettings>().DeviceToken);
        }

        public override void FailedToRegisterForRemoteNotifications(NSApplication application, NSError error) {
            // Only forwards the failure; no token is stored.
            _notificationService?.OnFailedToRegisterForNotifications();
        }
    }
}
