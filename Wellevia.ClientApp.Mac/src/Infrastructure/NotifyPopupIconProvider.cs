/*
 * Exposes the Mac notification icon values from NotificationIcon through the shared
 * INotifyPopupIconProvider interface.
 */
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Mac.Constants;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class NotifyPopupIconProvider : INotifyPopupIconProvider
    {
        public string TickIcon { get; } = NotificationIcon.TickIcon;

        public string HeartIcon { get; } = NotificationIcon.HeartIcon;
    }
}
