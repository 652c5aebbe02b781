/*
 * Signs the current user out in a fixed order, one run at a time. On mobile, when the user started
 * the logout, it first syncs installation status and drops install records the server has not
 * applied. It then runs a last sync and announces the logout. After that it signs out of
 * authentication, clears profile data, the library cache and device settings, and stops the KDA
 * processor. A step that throws ends the run and skips the steps after it, but the lock is still
 * released.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.Enums;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;

namespace Wellevia.ClientApp.Core.Security
{
    public partial class LogoutProcess : ILogoutProcess
    {
        public LogoutProcess(IUserProfileManager userProfileManager, ITokenStorage tokenStorage,
            IMvxMessenger messenger, IKdaProcessor kdaProcessor, ISyncProcess syncProcess,
            NavigatorPopupOptions navigatorPopupOptions, IDeviceSettings deviceSettings,
            IUserProfileService userProfileService,
            IUserSettingsService userSettingsService)
        {
            _userProfileManager = userProfileManager;
            _messenger = messenger;
            _tokenStorage = tokenStorage;
            _kdaProcessor = kdaProcessor;
            _syncProcess = syncProcess;
            _deviceSettings = deviceSettings;
            _userProfileService = userProfileService;
            _userSettingsService = userSettingsService;
            _navigatorPopupOptions = navigatorPopupOptions;

        }

        public async Task<OperationResult> Run(bool initedByUser = false)
        {
            // A second call waits here until the first releases the semaphore in finally, even if
            // that run threw.
            await _syncRoot.WaitAsync();
            try
            {
                // Read before the sync steps so the final sync and its log use this user's id,
                // since the profile is cleared later in the sequence; a missing profile throws
                // before anything is cleared.
                var currentUserProfile = _userProfileManager.Profile ?? throw new Exception($"{nameof(IUserProfileManager.Profile)} Cannot be null during logout.");

                if (initedByUser && _deviceSettings.IsMobile)
                {
                    // A false result only logs a warning; the logout goes on, but the check and
                    // removal of unapplied installs below are skipped.
                    var res = await _syncProcess.ManuallyTriggerGetInstallationStatusSync(ManualSyncTrigger.UserInitiated, CancellationToken.None);
                    if (!res)
                    {
                        _log.Warn($"{nameof(SyncNotebooksAsync)} there was a problem with the sync process. Installation status was not synced");

                    }

                    var localProfile = _userProfileManager.Profile;
                    // only if sync response was okay
                    if (res)
                    {
                        // Lists the distinct NotebookId values of this user's install records that
                        // are not yet applied; the delete below uses the same filter, so it
                        // targets the records just counted.
                        var unSyncedNotebooks = await _userSettingsService.GetDistinctAsync<string>("NotebookId",
                            $"applied = 0 AND type = 'Install' AND deviceUserId = '{EscapeSqlLiteral(localProfile.UserId)}'");
                        if (unSyncedNotebooks.Count > 0)
                        {
                            _log.Warn($"{nameof(SyncNotebooksAsync)} [installation-status] calls are missing. {unSyncedNotebooks.Count} NotebookId-s => {string.Join(",", unSyncedNotebooks)} are not going to be synced with the server. No internet or sync problem.");
                            // The bypass notice is published only when the configured popup is the
                            // logout popup; the records are removed either way.
                            if (_navigatorPopupOptions.Type == SystemPopupType.Logout)
                            {
                                _messenger.Publish(new ShowByPassMessage() { CancelationToken = new CancellationTokenSource().Token });
                            }
                            // delete changes / trust local installation status record - server sync bypass
                            await _userSettingsService.RemoveAsync($"applied = 0 AND type = 'Install' AND deviceUserId = '{EscapeSqlLiteral(localProfile.UserId)}'");
                        }
                    }
                }

                await SyncNotebooksAsync(currentUserProfile.UserId,initedByUser);

                // Subscribers learn of the logout, and whether the user started it, before
                // authentication and local data are cleared.
                _messenger.Publish(new UserLogoutMessage(this, initedByUser));

                // The refresh token is revoked while it is still stored, then the tokens are deleted.
                await MvvmCross.Mvx.IoCProvider.Resolve<IAuthenticationHandler>().Logout();

                await _userProfileManager.ClearUserData();
                // The library's cache is the signed-out user's.
                MvvmCross.Mvx.IoCProvider.Resolve<Services.Library.ILibraryService>().Reset();

                // Device settings are cleared and the KDA processor is stopped only after the
                // profile and library steps, and only if nothing earlier threw.
                _deviceSettings.ClearAllData();

                _kdaProcessor.Stop();

                return OperationResult.Successful;
            }
            finally
            {
                _syncRoot.Release();
            }
        }

        /// <summary>
        /// Runs one more sync pass, so the user's annotations reach the server while the session
        /// still holds its tokens; a failed pass is logged and does not stop the logout.
        /// </summary>
        private async Task SyncNotebooksAsync(string userId, bool initedByUser)
        {
            try
            {
                await _syncProcess.Restart();
            }
            catch (Exception ex)
            {
                _log.Warn($"{nameof(SyncNotebooksAsync)} the last sync of user {userId} failed (logout started by the user: {initedByUser}): {ex.Message}");
            }
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal, e.g. ab'c
        /// becomes ab''c; a null value gives null.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            return value?.ToString().Replace("'", "''");
        }

        private readonly IUserProfileManager _userProfileManager;
        private readonly IMvxMessenger _messenger;
        private readonly ITokenStorage _tokenStorage;
        private readonly IMvxLog _log = MvxLog.Instance;
        private readonly IKdaProcessor _kdaProcessor;
        private readonly ISyncProcess _syncProcess;
        private readonly IDeviceSettings _deviceSettings;
        private readonly IUserProfileService _userProfileService;
        private readonly IUserSettingsService _userSettingsService;
        /// <summary>
        /// An initial count of 1 makes this an async mutex around Run.
        /// </summary>
        private readonly SemaphoreSlim _syncRoot = new SemaphoreSlim(1);
        private readonly NavigatorPopupOptions _navigatorPopupOptions;
    }

}
