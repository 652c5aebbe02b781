using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models.OneSignal;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Platform code forwards OneSignal and app lifecycle events here.
    /// </summary>
    public interface IApiBasedNotificationService : INotificationService
    {
        /// <summary>
        /// Call this method with notification payload, when client receives the notification.
        /// </summary>
        /// <param name="notificationModel">OneSignal notification model which is received from the client</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnNotificationReceived(OneSignalNotificationModel notificationModel);

        /// <summary>
        /// Called with the push token once registration succeeds; a failure calls
        /// OnFailedToRegisterForNotifications instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnRegisteredForNotifications(string deviceToken);

        /// <summary>
        /// Foreground and background changes let the service defer handling while the app is
        /// inactive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnBecomeActive();

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnBecomeInactive();

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnFailedToRegisterForNotifications();

    }
}
