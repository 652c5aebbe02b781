/*
 * Keeps this device registered as a player of the push service and keeps that player's token,
 * external user and tags in step with the app. Initialize either creates the player, storing its
 * id in the device settings, or starts a new session for the stored id. AttachUserProfile,
 * DetachUserProfile, AddTag, RemoveTag and OnRegisteredForNotifications change shared fields under
 * a static lock and then send the whole device request through UpdatePlayer. UpdatePlayer does
 * nothing until a player id is stored, but the create request carries everything gathered so far.
 * API failures are logged as warnings, not thrown to callers. Subclasses supply the platform
 * values and open deep links.
 */
using System;
using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.ApiClient;
using MvvmCross.Logging;
using Wellevia.Shared;
using Wellevia.ClientApp.Core.Models.OneSignal;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models.OneSignal.Request;


namespace Wellevia.ClientApp.Core.Services
{
    public abstract class BaseApiBasedNotificationService : IApiBasedNotificationService, INotificationService
    {
        private const int TestTypeDev = 1;

        /// <summary>
        /// Static, so one lock is shared by every instance of every subclass; it guards the tags,
        /// the user reference and the push token that DeviceRequest reads.
        /// </summary>
        private static readonly object _syncRoot = new object();

        private readonly IDeviceSettings _deviceSettings;
        private readonly IMvxLog _log;

        private long _previousSessionTrackTime;
        private bool _isInForeground;

        /// <summary>
        /// These platform values go into the create, session and update requests.
        /// </summary>
        protected abstract string AppId { get; }
        protected abstract int DeviceType { get; }
        protected abstract int Timezone { get; }
        protected abstract string DeviceModel { get; }
        protected abstract string AppVersion { get; }
        protected abstract string DeviceOs { get; }

        public abstract void AskPermissionsIfNeeded();


        public BaseApiBasedNotificationService(IDeviceSettings deviceSettings, IMvxLogProvider logProvider)
        {
            _deviceSettings = deviceSettings;
            _log = logProvider.GetLogFor(GetType().Name);
        }

        protected string Language { get; }
        protected bool IsRegistered { get; }


        /// <summary>
        /// The full tag set sent with every update. Removed keys stay here with an empty value, so
        /// every later update sends them again as deletions.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, string> _tags = new System.Collections.Generic.Dictionary<string, string>();
        private string _userProfileRef;
        private string _identifier;

        /// <summary>
        /// The push service's players API.
        /// </summary>
        private IPlatformInvoke<IOneSignalApi> Api => Mvx.IoCProvider.Resolve<IPlatformInvoke<IOneSignalApi>>();

        /// <summary>
        /// Registers this device as the push service's player (once; its id is kept in the device
        /// settings) and starts a session of it.
        /// </summary>
        public async Task Initialize()
        {
            lock (_syncRoot)
            {
                _isInForeground = true;
            }

            try
            {
                // The stored player id decides the path: none means create a new player, any id
                // means start a new session for it.
                var playerId = _deviceSettings.OneSignalPlayerId;
                if (string.IsNullOrEmpty(playerId))
                {
                    // The create request already holds the token, user and tags set before
                    // registration, so nothing set earlier is lost. If the answer is null, a null
                    // id is stored and the next Initialize creates a player again.
                    var created = await Api.Invoke2(api => api.CreateDevice(DeviceRequest()));
                    _deviceSettings.OneSignalPlayerId = playerId = created?.Id;
                }
                else
                {
                    await Api.Invoke2(api => api.StartNewSession(playerId, new OneSignalNewSessionRequest
                    {
                        DeviceType = DeviceType, Language = Language, Timezone = Timezone, DeviceOs = DeviceOs, AppVersion = AppVersion
                    }));
                }

                _log.Info($"Notifications initialized for app {AppId} on {DeviceModel} ({DeviceOs}, app {AppVersion}) as player {playerId}");
            }
            catch (Exception ex)
            {
                // Failures are swallowed, so the caller's await completes normally and the player
                // id stays as it was.
                _log.Warn($"The push service's player could not be registered: {ex.Message}");
            }
        }

        /// <summary>
        /// The player gets the profile as its external user and its tag.
        /// </summary>
        public Task AttachUserProfile(string userProfileRef)
        {
            lock (_syncRoot)
            {
                _userProfileRef = userProfileRef;
            }

            // The reference is both the external user id in DeviceRequest and a tag under
            // UserRefKey, so one update request sends both.
            return AddTag(NotificationConstants.UserRefKey, userProfileRef);
        }

        /// <summary>
        /// The player loses its external user and the profile's tag.
        /// </summary>
        public Task DetachUserProfile()
        {
            lock (_syncRoot)
            {
                _userProfileRef = null;
            }

            // With the reference cleared, DeviceRequest sends an empty external user id, and the
            // tag goes out empty so the service deletes it.
            return RemoveTag(NotificationConstants.UserRefKey);
        }

        public Task AddTag(string key, string value)
        {
            lock (_syncRoot)
            {
                // Setting a key again overwrites it, so only its last value is sent.
                _tags[key] = value;
            }

            _log.Trace($"Notification tag {key} set");
            // Each tag change sends its own full update, so two AddTag calls make two requests.
            return UpdatePlayer();
        }

        /// <summary>
        /// The push service deletes a tag that is sent with an empty value.
        /// </summary>
        public Task RemoveTag(string key)
        {
            lock (_syncRoot)
            {
                // The key is kept with an empty value rather than removed, otherwise the next
                // request would not carry the deletion.
                _tags[key] = string.Empty;
            }

            _log.Trace($"Notification tag {key} removed");
            return UpdatePlayer();
        }

        /// <summary>
        /// The device's facts, its user and its tags, as the players API takes them.
        /// </summary>
        private OneSignalDeviceRequest DeviceRequest()
        {
            lock (_syncRoot)
            {
                // Built under the lock so token, user and tags form one consistent snapshot. The
                // tags are copied into a new dictionary so later changes do not alter a request
                // already built.
                return new OneSignalDeviceRequest
                {
                    AppId = AppId, Identifier = _identifier, DeviceType = DeviceType, Language = Language, Timezone = Timezone, DeviceModel = DeviceModel,
                    DeviceOs = DeviceOs, AppVersion = AppVersion, ExternalUserId = _userProfileRef ?? string.Empty,
                    Tags = new System.Collections.Generic.Dictionary<string, string>(_tags)
                };
            }
        }

        /// <summary>
        /// Sends the player's user and tags; before the player is registered there is nothing to update.
        /// </summary>
        private async Task UpdatePlayer()
        {
            // Without a stored id there is no player to update; the changed values still wait in
            // the fields for the create request.
            var playerId = _deviceSettings.OneSignalPlayerId;
            if (string.IsNullOrEmpty(playerId))
                return;

            try
            {
                // The request is built inside the lambda, so it reflects the state when the call
                // runs.
                await Api.Invoke2(api => api.UpdateDevice(playerId, DeviceRequest()));
            }
            catch (Exception ex)
            {
                _log.Warn($"The push service's player {playerId} could not be updated: {ex.Message}");
            }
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
            _log.Warn("The device could not be registered for notifications");
        }

        /// <summary>
        /// A notification the user opened: the push service is told, and its link opens.
        /// </summary>
        public async void OnNotificationReceived(OneSignalNotificationModel notificationModel)
        {
            // A null notification is ignored without logging.
            if (notificationModel == null)
                return;

            try
            {
                // Opening is tracked only when the notification has an id. If tracking throws, the
                // catch below is reached and the link is not opened.
                if (!string.IsNullOrEmpty(notificationModel.Id))
                    await Api.Invoke2(api => api.TrackNotificationOpened(notificationModel.Id, new OneSignalNotificationTrackRequest { AppId = AppId }));
                if (!string.IsNullOrEmpty(notificationModel.Link))
                    await OpenDeepLink(notificationModel.Link);
            }
            catch (Exception ex)
            {
                _log.Warn($"The notification {notificationModel.Id} could not be opened: {ex.Message}");
            }
        }

        /// <summary>
        /// The device's push token becomes the player's identifier.
        /// </summary>
        public void OnRegisteredForNotifications(string deviceToken)
        {
            lock (_syncRoot)
            {
                _identifier = deviceToken;
            }

            // Not awaited; UpdatePlayer logs its own failures. Before registration it is a no-op,
            // but the token stays in the field for the create request.
            _ = UpdatePlayer();
        }
        protected abstract Task OpenDeepLink(string link);
    }
}
