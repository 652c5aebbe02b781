using System.Threading.Tasks;
using MvvmCross.Logging;
using Wellevia.Shared;
using Wellevia.ClientApp.Core.Models.OneSignal;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models.OneSignal.Request;


namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Base for notification services that talk to a push API directly; platform subclasses supply
    /// the device facts and the permission prompt.
    /// </summary>
    public abstract class BaseApiBasedNotificationService : IApiBasedNotificationService, INotificationService
    {
        private const int TestTypeDev = 1;

        private static readonly object _syncRoot = new object();

        private readonly IDeviceSettings _deviceSettings;
        private readonly IMvxLog _log;

        /// <summary>
        /// Holds the last session tracking moment as a tick-style number; nothing shown reads or
        /// writes it yet.
        /// </summary>
        private long _previousSessionTrackTime;
        private bool _isInForeground;

        protected abstract string AppId { get; }
        protected abstract int DeviceType { get; }
        protected abstract int Timezone { get; }
        protected abstract string DeviceModel { get; }
        protected abstract string AppVersion { get; }
        protected abstract string DeviceOs { get; }

        public abstract void AskPermissionsIfNeeded();


        /// <summary>
        /// The log is named after the runtime type, so entries show the concrete platform subclass
        /// rather than this base class.
        /// </summary>
        public BaseApiBasedNotificationService(IDeviceSettings deviceSettings, IMvxLogProvider logProvider)
        {
            _deviceSettings = deviceSettings;
            _log = logProvider.GetLogFor(GetType().Name);
        }

        protected string Language { get; }
        protected bool IsRegistered { get; }


        private readonly System.Collections.Generic.Dictionary<string, string> _tags = new System.Collections.Generic.Dictionary<string, string>();
        private string _userProfileRef;

        public Task Initialize()
        {
            lock (_syncRoot)
            {
                _isInForeground = true;
            }

            _log.Info($"Notifications initialized for app {AppId} on {DeviceModel} ({DeviceOs}, app {AppVersion})");
            return Task.CompletedTask;
        }

        public Task AttachUserProfile(string userProfileRef)
        {
            lock (_syncRoot)
            {
                _userProfileRef = userProfileRef;
            }

            return AddTag("userProfileRef", userProfileRef);
        }

        public Task DetachUserProfile()
        {
            lock (_syncRoot)
            {
                _userProfileRef = null;
            }

            return RemoveTag("userProfileRef");
        }

        public Task AddTag(string key, string value)
        {
            lock (_syncRoot)
            {
                _tags[key] = value;
            }

            _log.Trace($"Notification tag {key} set");
            return Task.CompletedTask;
        }

        public Task RemoveTag(string key)
        {
            lock (_syncRoot)
            {
                _tags.Remove(key);
            }

            _log.Trace($"Notification tag {key} removed");
            return Task.CompletedTask;
        }

        public void OnBecomeActive()
        {
            _isInForeground = true;
        }

        public void OnBecomeInactive()
        {
            _isInForeground = false;
        }

        public void OnFailedToRegisterForNotifications()
        {
        }

        public void OnNotificationReceived(OneSignalNotificationModel notificationModel)
        {
        }

        public void OnRegisteredForNotifications(string deviceToken)
        {
        }
        /// <summary>
        /// Each platform decides how a link carried by a notification is opened.
        /// </summary>
        protected abstract Task OpenDeepLink(string link);
    }
}
