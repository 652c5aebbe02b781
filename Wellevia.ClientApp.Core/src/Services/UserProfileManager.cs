/*
 * Keeps the signed-in user's profile as one JSON file in local storage, caches it in memory, and
 * syncs parts of it with the user-profile API. Reads go through the Profile property, which loads
 * the file on first use. Every change goes through SaveProfileAsync, which writes the file,
 * replaces the cache and raises ProfileUpdated. Public methods that change the profile hold
 * _syncRoot and hand off to Internal methods that do the work. A 404 or 410 from the server on
 * several paths deletes the local profile and fetches it again, and the cover upload and
 * screenshot counter then retry once. Values only this device knows, such as recent searches,
 * receipt and saved session, carry over when a server profile for the same user replaces the local
 * one.
 */
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.Core.Security;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.DynamicSeats;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.Shared;
using System;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Newtonsoft.Json;
using Polly;
using Xamarin.Essentials;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Encapsulates management of the locally stored UserProfile.
    /// </summary>
    public partial class UserProfileManager : IUserProfileManager
    {
        /// <summary>
        /// Name of the single file, under FileTypes.Profile, that holds the serialized profile.
        /// LoadProfile reads it, SaveProfileAsync overwrites it and ResetProfile deletes it.
        /// </summary>
        public const string ProfileFilename = "wellevia.userprofile";
        private readonly IFileStorage _fileStorage;
        private readonly IImageService _imageService;
        private readonly IPlatformInvoke<IUserProfileApi> _userProfilePlatform;
        private readonly ICryptoService _cryptoService;
        private readonly IImageDownloader _imageDownloader;
        private readonly IDeviceInfoService _deviceUserTokenService;
        private readonly IScreenshotInfoManager _localScreenshotInfoManager;
        private readonly IMvxLog _log;
        private readonly IDialogService _dialogService;
        private readonly INotificationService _notificationService;
        private readonly IErrorTrackingService _errorTrackingService;
        private readonly IUserSettingsService _userSettingsService;
        /// <summary>
        /// Created with a count of one, so one caller at a time holds it. SemaphoreSlim is not
        /// reentrant, which is why the locked public methods hand off to Internal methods that take
        /// no lock of their own.
        /// </summary>
        private readonly SemaphoreSlim _syncRoot;

        /// <summary>
        /// In-memory copy of the stored profile, set by SaveProfileAsync and Init and cleared by
        /// ResetProfile. Null means either nothing is loaded yet or no file exists, and the Profile
        /// getter then tries the file again on each read.
        /// </summary>
        private LocalUserProfile _localProfile;

        /// <summary>
        /// Raised after each successful save, and by DeleteProfile and ClearUserData after the file
        /// is removed. Handlers that read Profile already see the new value.
        /// </summary>
        public event EventHandler<EventArgs> ProfileUpdated;

        public bool IsRegistered => !string.IsNullOrEmpty(Profile.UserId);

        /// <summary>
        /// Zero when there is no profile or no screenshot info. IsScreenshotingAllowed compares
        /// this count against the limit.
        /// </summary>
        public int ScreenshotCount => Profile?.ScreenshotInfo?.TotalScreenshotsCount ?? 0;

        /// <summary>
        /// The last seat claim of the saved session found no free seat.
        /// </summary>
        public bool IsSeatLimitReached => Profile?.LastSavedSession?.DynamicSeat?.ResultCode == DynamicSeatClaimResult.NoSeat;

        public string LastMaintenanceMessageId => Profile?.LastMaintenanceMessageId ?? null;

        /// <summary>
        /// Local copy of the person's profile, which is updated on CRUD device and from the server.
        /// </summary>
        /// <value>The profile.</value>
        public LocalUserProfile Profile => _localProfile ?? (_localProfile = LoadProfile());

        /// <summary>
        /// Only stores the services and creates the lock. The file is read later, by Init or on the
        /// first read of Profile.
        /// </summary>
        public UserProfileManager(
            IFileStorage fileStorage,
            IPlatformInvoke<IUserProfileApi> userProfilePlatform,
            ICryptoService cryptoService,
            IScreenshotInfoManager screenshotInfoManager,
            IImageService imageService,
            IImageDownloader imageDownloader,
            IDeviceInfoService deviceUserTokenService,
            IDialogService dialogService,
            INotificationService notificationService,
            IErrorTrackingService errorTrackingService,
            IUserSettingsService userSettingsService)
        {
            _fileStorage = fileStorage;
            _imageService = imageService;
            _cryptoService = cryptoService;
            _deviceUserTokenService = deviceUserTokenService;
            _localScreenshotInfoManager = screenshotInfoManager;
            _dialogService = dialogService;
            _imageDownloader = imageDownloader;
            _notificationService = notificationService;
            _errorTrackingService = errorTrackingService;
            _userSettingsService = userSettingsService;
            _userProfilePlatform = userProfilePlatform;
            // The logger comes from the MvvmCross container rather than from a parameter, so that
            // container must be set up before this class is built.
            _log = Mvx.IoCProvider.Resolve<IMvxLog>();
            _syncRoot = new SemaphoreSlim(1);
        }

        /// <summary>
        /// Puts the new id first and passes the list to AddRecentSearchesAsyncInternal, which
        /// merges in the stored searches again. Example: id X with stored A, B gives X, A, B
        /// whether or not the stored ones were added here. Id A with stored A, B gives A, B,
        /// because the union drops the repeat. No lock is taken here; the save in
        /// UpdateRecentSearchesAsync takes it.
        /// </summary>
        public async Task<bool> AddRecentSearchAsync(string publicationId, CancellationToken cancellationToken)
        {
            var recentSearches = new List<string> { publicationId };
            if (ScreenshotCount != 0 && Profile.RecentSearches != null && 
                Profile.RecentSearches.Count != 0)
            {
                recentSearches.AddRange(Profile.RecentSearches);
            }
            var result = await AddRecentSearchesAsyncInternal(recentSearches, cancellationToken);
            return result;
        }

        /// <summary>
        /// Reports only whether an asset came back, while UpdateCoverImage returns the asset
        /// itself. A null cover gives false without a server call.
        /// </summary>
        public async Task<bool> UploadProfileCoverImageAsync(byte[] cover, CancellationToken cancellationToken)
        {
            using (await _syncRoot.AcquireAsync())
            {
                var result = await UploadProfileCoverImageAsyncInternal(cover, cancellationToken);
                return result != null;
            }
        }

        public async Task<bool> UpdateProfileAsync(string firstName, string lastName, string description, CancellationToken cancellationToken)
        {
            using (await _syncRoot.AcquireAsync())
            {
                var result = await UpdateProfileAsyncInternal(firstName, lastName, description, cancellationToken);
                return result;
            }
        }
        
        public async Task<bool> ReplaceInstrumentListAsync(IList<UserInstrumentModel> instruments, CancellationToken cancellationToken)
        {
            using (await _syncRoot.AcquireAsync())
            {
                var result = await ReplaceInstrumentListAsyncInternal(instruments, cancellationToken);
                return result;
            }
        }

        public async Task<bool> UpdateRecentSearchesAsync(IList<string> publicationIds, CancellationToken cancellationToken)
        {
            using (await _syncRoot.AcquireAsync())
            {
                var result = await UpdateRecentSearchesAsyncInternal(publicationIds, cancellationToken);
                return result;
            }
        }

        /// <summary>
        /// Asks the server for the profile on every call, without taking _syncRoot. The local copy
        /// only decides whether a save is needed.
        /// </summary>
        public async Task<AssetLink> GetProfileCoverImageAsync(string filename, byte[] cover, CancellationToken cancellationToken)
        {
            var profile = await LoadProfileFromServerAsync(cancellationToken);

            if (!string.IsNullOrEmpty(profile?.Cover))
            {
                // The local record is updated when the server cover differs from the stored one,
                // so the next read shows the server's cover.
                if (Profile.Cover != profile.Cover)
                {
                    Profile.Cover = profile.Cover;
                    await SaveProfileAsync(Profile, cancellationToken);
                }

                // Without bytes from the caller the link points at the server's cover; with bytes
                // they are kept as the named local file.
                return cover == null
                    ? new AssetLink(profile.Cover)
                    : await UpdateTempCoverImage(filename, cover);
            }

            // Null means the server profile could not be loaded or has no cover.
            return null;
        }

        /// <summary>
        /// A null cover returns null and leaves both the server and the file alone. On a 404 the
        /// upload is tried once more after the profile is rebuilt, and a failure of that second try
        /// reaches the caller. Both callers in this class hold _syncRoot while this runs.
        /// </summary>
        public async Task<AssetModel> UploadProfileCoverImageAsyncInternal(byte[] cover, CancellationToken cancellationToken)
        {
            if (cover != null)
            {
                AssetModel result = null;

                try
                {
                    result = await UploadCoverImageAsyncInternal(cover, cancellationToken);
                }
                catch (PlatformInvokeException ex) when (ex.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    // If the connection was changed from test to live, the profile and the image will
                    // still be available in the cache. But the access on the server in the new connection will fail.
                    // We then need to reset the profile info in the app
                    ResetProfile();

                    // Then initialize the new profile and retry
                    await TryInitializeProfileAsyncInternal(cancellationToken);
                    result = await UploadCoverImageAsyncInternal(cover, cancellationToken);
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// Despite its name, this method takes _syncRoot itself. The server is told first, and a
        /// failure of the retried call propagates. Otherwise the method returns true.
        /// </summary>
        public async Task<bool> SetTotalScreenshotInfoAsyncInternal(Wellevia.Platform.Contracts.Profiles.UserScreenshotInfoModel screenshotInfo, CancellationToken cancellationToken)
        {
            using (await _syncRoot.AcquireAsync())
            {
                try
                {
                    await _userProfilePlatform.Invoke2(api => api.UpdateScreenshotInfo(Profile.UserId, screenshotInfo), maskCancelled: false);
                }
                catch (PlatformInvokeException ex) when (ex.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    // If the connection was changed from test to live, the profile and the image will
                    // still be available in the cache. But the access on the server in the new connection will fail.
                    // We then need to reset the profile info in the app
                    ResetProfile();

                    // Then initialize the new profile and retry
                    await TryInitializeProfileAsyncInternal(cancellationToken);
                    await _userProfilePlatform.Invoke2(api => api.UpdateScreenshotInfo(Profile.UserId, screenshotInfo), maskCancelled: false);
                }

                // The local copies change only after a server call succeeded. Three copies are
                // kept in step: the cached profile, the screenshot manager's record for this user
                // id, and the profile file.
                Profile.ScreenshotInfo = screenshotInfo;
                await _localScreenshotInfoManager.SaveScreenshotInfo(Profile.UserId, screenshotInfo);
                await SaveProfileAsync(Profile, cancellationToken);
            }

            return true;
        }

        /// <summary>
        /// With no profile, this runs the full initialization. Otherwise only the screenshot totals
        /// are refreshed from the server, and names, cover and instruments stay as stored.
        /// </summary>
        public async Task<bool> UpdateLocalProfileWithServerChangesAsync(CancellationToken cancellationToken)
        {
            if (Profile == null)
            {
                await TryInitializeProfileAsync(cancellationToken);

                return Profile != null;
            }

#pragma warning disable DF0027
            return (await TryGetTotalScreenshotInfoAsync()).Success;
#pragma warning restore DF0027
        }

        /// <summary>
        /// Clears the cover only on this device and leaves the server cover as it is. A later
        /// GetProfileCoverImageAsync then sees a difference and writes the server's cover back into
        /// the file.
        /// </summary>
        public async Task<bool> ResetCoverImageAsync(CancellationToken cancellationToken)
        {
            Profile.Cover = null;
            await SaveProfileAsync(Profile, cancellationToken);
            return true;
        }

        /// <summary>
        /// The cache is cleared and the file deleted, so the next read of Profile finds no file and
        /// returns null until a new profile is saved. No ProfileUpdated is raised here;
        /// DeleteProfile and ClearUserData raise it themselves. The path lookup blocks on its task.
        /// </summary>
        private void ResetProfile()
        {
            _localProfile = null;
            _fileStorage.Delete(_fileStorage.GetPath(FileTypes.Profile, ProfileFilename).GetAwaiter().GetResult());
        }

        /// <summary>
        /// An unchanged id returns early, so no file is written and no ProfileUpdated is raised.
        /// Both paths return true.
        /// </summary>
        private async Task<bool> SetLastMaintenanceMessageIdAsyncInternal(string messageId, CancellationToken cancellationToken)
        {
            if (messageId == Profile.LastMaintenanceMessageId)
            {
                return true;
            }
            
            Profile.LastMaintenanceMessageId = messageId;
            await SaveProfileAsync(Profile, cancellationToken);

            return true;
        }

        /// <summary>
        /// A null or empty list returns false and saves nothing. The save goes through the public
        /// UpdateRecentSearchesAsync, which takes _syncRoot, so this method must run without the
        /// lock held.
        /// </summary>
        private async Task<bool> AddRecentSearchesAsyncInternal(IList<string> recentSearches, CancellationToken cancellationToken)
        {
            if (recentSearches == null || recentSearches.Count == 0)
            {
                return false;
            }

            if (Profile.RecentSearches != null)
            {
                // Union keeps first occurrences in order and drops repeats, and Take caps the
                // result at ten. Example: given C, A with stored A, B, D, the result is C, A, B,
                // D. With more than ten distinct ids, the ones at the end of the stored list fall
                // off.
                recentSearches = recentSearches.Union(Profile.RecentSearches).Take(10).ToList();
            }

            if (recentSearches.Count == 0)
            {
                return false;
            }

            await UpdateRecentSearchesAsync(recentSearches, cancellationToken);

            return true;
        }

        /// <summary>
        /// Fetches the signed-in user's profile and stores it, then merges in the device-side
        /// screenshot counter and the server's totals. Any PlatformInvokeException from the fetch
        /// is logged and swallowed, as is one from the totals other than 404 or 500. The result is
        /// then whether some profile is present, possibly the older stored one. Exceptions of other
        /// types propagate.
        /// </summary>
        private async Task<bool> TryInitializeProfileAsyncInternal(CancellationToken cancellationToken)
        {
            try
            {
                // The server answers for the signed-in user, whose token the client handler adds.
                var result = await _userProfilePlatform.Invoke2(api => api.Grab(cancellationToken), maskCancelled: false).ConfigureAwait(false);

                // The profile must be set before the recent searches and screenshot info are
                // merged, because those steps read and write Profile.
                await SetProfileAsync(result, cancellationToken).ConfigureAwait(false);

                // Reads the counter the screenshot manager keeps for this user id, to compare it
                // with the total that came with the server profile.
                var localScreenshotInfo = await _localScreenshotInfoManager.GetScreenshotInfo(Profile.UserId);

                // The server count is taken when it is ahead of the count kept on this device.
                if (localScreenshotInfo != null &&
                    localScreenshotInfo.TotalScreenshotsCount > (Profile.ScreenshotInfo?.TotalScreenshotsCount ?? 0))
                {
                    Profile.ScreenshotInfo = localScreenshotInfo;
                    await SaveProfileAsync(Profile, cancellationToken);
                }

                try
                {
#pragma warning disable DF0027
                    await TryGetTotalScreenshotInfoAsyncInternal(cancellationToken);
#pragma warning restore DF0027
                }
                catch (PlatformInvokeException e) when (e.StatusCode == System.Net.HttpStatusCode.NotFound ||
                                                        e.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    // A missing screenshot counter on the server leaves the local totals as they are.
                    _log.Warn($"Screenshot totals are not available: {e.StatusCode}");
                }

            }
            catch (PlatformInvokeException ex)
            {
                _log.Warn($"Could not synchronize UserProfile, PlatformInvoke has returned {ex.StatusCode}");
            }

            return Profile != null;
        }

        /// <summary>
        /// Holds _syncRoot for the whole initialization and for the settings load that follows. The
        /// settings result is not used; the method returns the initialization's result.
        /// </summary>
        public async Task<bool> TryInitializeProfileAsync(CancellationToken cancellationToken)
        {
            using (await _syncRoot.AcquireAsync().ConfigureAwait(false))
            {
                var result = await TryInitializeProfileAsyncInternal(cancellationToken).ConfigureAwait(false);

                await _userSettingsService.GetSettings();

                return result;
            }
        }

        /// <summary>
        /// The server profile fetched first only chooses between the two outcomes. A null result,
        /// from a failed call other than 404 or 410, gives Success false and changes nothing. On
        /// success, NoScreenshots reflects the count after the refresh, and NumberOfNewScreenshots
        /// is zero on both paths.
        /// </summary>
        public async Task<UpdatedScreenshotCountResult> TryGetTotalScreenshotInfoAsync()
        {
            // A 404 or 410 here makes LoadProfileFromServerAsync delete and re-initialize the
            // local profile before the totals are read.
            var profile = await LoadProfileFromServerAsync(default);

            if (profile != null)
            {
                using (await _syncRoot.AcquireAsync())
                {
                    await TryGetTotalScreenshotInfoAsyncInternal(default);
                }

                return new UpdatedScreenshotCountResult
                {
#pragma warning disable DF0027
                    Success = true,
#pragma warning restore DF0027
                    NoScreenshots = ScreenshotCount == 0,
                    NumberOfNewScreenshots = 0
                };
            }

            return new UpdatedScreenshotCountResult
            {
                Success = false,
                NoScreenshots = false,
                NumberOfNewScreenshots = 0
            };
        }

        /// <summary>
        /// Works without a loaded profile. A fresh LocalUserProfile with a null device token is
        /// created and, once saved, becomes the current profile with only its searches set.
        /// </summary>
        private async Task<bool> UpdateRecentSearchesAsyncInternal(IList<string> recentSearches, CancellationToken cancellationToken)
        {
            _log.Debug($"Updating recent searches. Count public ids: {recentSearches?.Count}");

            var localProfile = Profile ?? new LocalUserProfile(null);
                
                
            // Recent searches are kept on this device only; a failed save leaves the stored
            // searches untouched and returns false.
            try
            {
                localProfile.RecentSearches = recentSearches;
                await SaveProfileAsync(localProfile, cancellationToken);

                _log.Debug($"Updated recent searches locally. Saved to user profile file.");

                return true;
            }
            catch (Exception ex)
            {
                _errorTrackingService.TrackError(ex);

                _log.Warn($"{Profile} could not be updated on the server or in cache: '{ex.Message}'");

                return false;
            }
        }

        /// <summary>
        /// The local names and description change only after the server accepted the edit. A null
        /// answer returns false and leaves the file as it was. A PlatformInvokeException other than
        /// 404 or 410 is tracked and returns false, and other exception types propagate.
        /// </summary>
        private async Task<bool> UpdateProfileAsyncInternal(string firstName, string lastName, string description, CancellationToken cancellationToken)
        {
            var editProfileModel = new UserProfileEditModel
            {
                FirstName = firstName,
                LastName = lastName,
                Description = description
            };

            try
            {
                var userProfileUpdate = await _userProfilePlatform.Invoke2(api => api.UpdateUser(editProfileModel, cancellationToken), maskCancelled: false);

                if (userProfileUpdate == null)
                {
                    return false;
                }

                Profile.FirstName = firstName;
                Profile.LastName = lastName;
                Profile.Description = description;
                await SaveProfileAsync(Profile, cancellationToken);
            }
            catch (PlatformInvokeException pie)
            {
                // Only a missing or gone profile makes the profile be rebuilt and the edited
                // names written onto the new local copy.
                if (pie.StatusCode == System.Net.HttpStatusCode.Gone || pie.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    ResetProfile();
                    await Task.Run(async () => await TryInitializeProfileAsyncInternal(cancellationToken));
                    // This reloads the profile from storage rather than using the cached Profile.
                    await SaveEditedProfileInformation(editProfileModel, cancellationToken);

                    return true;
                }

                _errorTrackingService.TrackError(pie);

                return false;
            }

            return true;
        }

        /// <summary>
        /// UpdateUser takes the whole edit model, so the current names and description are sent
        /// along with the new instrument list. The local list changes only after the call returns.
        /// </summary>
        private async Task<bool> ReplaceInstrumentListAsyncInternal(IList<UserInstrumentModel> instruments, CancellationToken cancellationToken)
        {
            try
            {
                await _userProfilePlatform.Invoke2(api => api.UpdateUser(new UserProfileEditModel
                {
                    FirstName = Profile.FirstName,
                    LastName = Profile.LastName,
                    Description = Profile.Description,
                    Instruments = instruments.ToList()
                }, cancellationToken), maskCancelled: false);

                Profile.Instruments = instruments;
                await SaveProfileAsync(Profile, cancellationToken);
            }
            catch (PlatformInvokeException pie)
            {
                _errorTrackingService.TrackError(pie);

                // A failure whose message contains NotValid is tracked and returns false. Any
                // other PlatformInvokeException is tracked and rethrown.
                if (pie.Message.Contains("NotValid"))
                {
                    return false;
                }

                throw;
            }

            return true;
        }

        /// <summary>
        /// Returns a converted copy of the server profile without saving it or touching the cache.
        /// </summary>
        private async Task<LocalUserProfile> LoadProfileFromServerAsync(CancellationToken cancellationToken)
        {
            try
            {
                var profile = await _userProfilePlatform
                    .Invoke2(api => api.Grab(cancellationToken), maskCancelled: false)
                    .ConfigureAwait(false);

                return ToLocalProfile(profile);
            }
            catch (PlatformInvokeException pie)
            {
                // On 404 or 410 the local profile is deleted and rebuilt, and the rebuilt Profile,
                // possibly null, is returned. Other PlatformInvokeExceptions are tracked and give
                // null.
                if (pie.StatusCode == System.Net.HttpStatusCode.Gone || pie.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    ResetProfile();
                    await TryInitializeProfileAsync(default(CancellationToken)).ConfigureAwait(false);

                    return Profile;
                }

                _errorTrackingService.TrackError(pie);

                return null;
            }
        }

        /// <summary>
        /// The user id comes from the fresh server profile when there is one, and from the cached
        /// profile otherwise.
        /// </summary>
        private async Task<AssetModel> UploadCoverImageAsyncInternal(byte[] cover, CancellationToken cancellationToken)
        {
            var profile = await LoadProfileFromServerAsync(cancellationToken);

            // The bytes go to the server as they are; the server keeps the image and answers with
            // its asset.
            var uploadUserProfileImageResult = await _userProfilePlatform.Invoke2(api => api.UpdateCoverImage(
                                                                           profile?.UserId ?? Profile.UserId, cover,
                                                                           cancellationToken), maskCancelled: false);

            // The cached image of the old cover is removed so the new one is downloaded fresh.
            if (!string.IsNullOrEmpty(Profile?.Cover))
            {
                await _imageService.InvalidateMemoryCache(Profile.Cover);
            }

            // Whatever the server answers, its Url replaces the local cover and is saved. A null
            // answer therefore leaves the profile with no cover.
            Profile.Cover = uploadUserProfileImageResult?.Url;
            await SaveProfileAsync(Profile, cancellationToken);

            return uploadUserProfileImageResult;
        }

        /// <summary>
        /// Copies only first name, last name and description onto the profile read from the file.
        /// The save then makes that object the current Profile and raises ProfileUpdated.
        /// </summary>
        private async Task<bool> SaveEditedProfileInformation(UserProfileEditModel editProfileModel, CancellationToken cancellationToken)
        {
            // LoadProfile blocks on the file read, and Task.Run moves that wait onto the thread
            // pool.
            var localProfile = await Task.Run(LoadProfile, cancellationToken)
                .ConfigureAwait(false);

            localProfile.FirstName = editProfileModel.FirstName;
            localProfile.LastName = editProfileModel.LastName;
            localProfile.Description = editProfileModel.Description;

            await SaveProfileAsync(localProfile, cancellationToken);

            return true;
        }

        /// <summary>
        /// Takes the screenshot totals and the limit from the server; the caller holds _syncRoot.
        /// </summary>
        private async Task<bool> TryGetTotalScreenshotInfoAsyncInternal(CancellationToken cancellationToken)
        {
            // Exceptions from this call propagate. TryInitializeProfileAsyncInternal catches the
            // 404 and 500 cases around it.
            var totalScreenshotInfoModel = await _userProfilePlatform.Invoke2(api => api.GetScreenshotInfo(cancellationToken), maskCancelled: false);

            // The local totals are overwritten only when the server answered; otherwise nothing
            // changes and the method still returns true.
            if (totalScreenshotInfoModel != null && Profile != null)
            {
                // The limit info goes to the screenshot manager even when the answer carries no
                // user totals. IsScreenshotingAllowed reads the limit back from that manager.
                await _localScreenshotInfoManager.UpdateScreenshotLimitInfo(totalScreenshotInfoModel);

                if (totalScreenshotInfoModel.UserScreenshotInfo != null)
                {
                    Profile.ScreenshotInfo = totalScreenshotInfoModel.UserScreenshotInfo;
                    await _localScreenshotInfoManager.SaveScreenshotInfo(Profile.UserId, totalScreenshotInfoModel.UserScreenshotInfo);
                }

                await SaveProfileAsync(Profile, cancellationToken);
            }

            return true;
        }

        /// <summary>
        /// Turns the server profile into the local one; null stays null.
        /// </summary>
        private LocalUserProfile ToLocalProfile(UserProfileModel userProfile)
        {
            if (userProfile == null)
            {
                return null;
            }

            // Uses the cache when it is loaded and reads the file otherwise, to recover what only
            // this device holds.
            var localProfile = _localProfile ?? LoadProfile();

            // The device token survives even when the server profile belongs to another user; the
            // device id is used only when no stored profile exists or it has no token. Example:
            // stored user U1 with searches A, B and server user U2 give a profile for U2 with no
            // searches, receipt, session or maintenance id and a default save time, but with U1's
            // device token.
            return new LocalUserProfile(localProfile?.DeviceUserToken ?? _deviceUserTokenService.GetDeviceId())
            {
                UserId = userProfile.Id,
                ProfileType = userProfile.ProfileType,
                FirstName = userProfile.FirstName,
                LastName = userProfile.LastName,
                Description = userProfile.Description,
                Cover = userProfile.Cover?.Url,
                Instruments = userProfile.Instruments,
                ScreenshotInfo = userProfile.ScreenshotInfo,
                IsScreenCaptureAllowed = userProfile.IsScreenCaptureAllowed,
                IsFreeTrialRequired = userProfile.IsSubscriptionRequired,
                CountryCode = userProfile.CountryCode,
                // What only this device knows is kept from the stored profile of the same user.
                RecentSearches = localProfile?.UserId == userProfile.Id ? localProfile.RecentSearches : null,
                LastMaintenanceMessageId = localProfile?.UserId == userProfile.Id ? localProfile.LastMaintenanceMessageId : null,
                SubscriptionReceipt = localProfile?.UserId == userProfile.Id ? localProfile.SubscriptionReceipt : null,
                LastSavedSession = localProfile?.UserId == userProfile.Id ? localProfile.LastSavedSession : null,
                DeviceSavedUtcTime = localProfile?.UserId == userProfile.Id ? localProfile.DeviceSavedUtcTime : default(DateTime)
            };
        }

        /// <summary>
        /// A null server profile leaves both the cache and the file untouched.
        /// </summary>
        private async Task SetProfileAsync(UserProfileModel userProfile, CancellationToken cancellationToken)
        {
            var localProfile = ToLocalProfile(userProfile);
            if (localProfile != null)
            {
                await SaveProfileAsync(localProfile, cancellationToken);
            }
        }

        /// <summary>
        /// Reads the stored profile; null when none is stored or it cannot be read.
        /// </summary>
        private LocalUserProfile LoadProfile()
        {
            // With no file, null is returned and nothing is cached, so the Profile getter checks
            // the file again on its next read.
            if (!_fileStorage.FileExists(FileTypes.Profile, ProfileFilename))
            {
                return null;
            }

            try
            {
                // Blocks on the storage read. IO and JSON errors give null, like a missing file,
                // while other exceptions propagate.
                using (var stream = _fileStorage.Read(FileTypes.Profile, ProfileFilename).GetAwaiter().GetResult())
                using (var reader = new StreamReader(stream))
                {
                    return JsonConvert.DeserializeObject<LocalUserProfile>(reader.ReadToEnd());
                }
            }
            catch (Exception ex) when (ex is IOException || ex is JsonException)
            {
                _log.Warn($"The stored profile could not be read: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Writes the profile, makes it the current one and tells the views.
        /// </summary>
        private async Task SaveProfileAsync(LocalUserProfile profile, CancellationToken cancellationToken)
        {
            // Cancellation is checked only here, before anything is written. Past this point the
            // token is not consulted again.
            cancellationToken.ThrowIfCancellationRequested();

            var json = JsonConvert.SerializeObject(profile);
            using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(json)))
            {
                await _fileStorage.Write(FileTypes.Profile, ProfileFilename, stream);
            }

            // The cache and the event follow the write. If the write throws, the old profile stays
            // current and no event is raised.
            _localProfile = profile;
            ProfileUpdated?.Invoke(this, EventArgs.Empty);
        }

        #region IUserProfileManager

        /// <summary>
        /// Only a valid receipt that has not expired counts.
        /// </summary>
        public bool HasValidSubscription()
        {
            // Example: a Valid receipt whose ExpiredAt was one minute ago counts as no
            // subscription. So does any receipt while no profile is loaded.
            var receipt = Profile?.SubscriptionReceipt;
            return receipt != null && receipt.State == ReceiptState.Valid && receipt.ExpiredAt > DateTime.UtcNow;
        }

        /// <summary>
        /// A free trial or a receipt from no store is valid but not paid.
        /// </summary>
        public bool HasValidPaidSubscription()
        {
            var receipt = Profile?.SubscriptionReceipt;
            // Example: a valid, unexpired FreeTrial receipt passes HasValidSubscription but gives
            // false here.
            return HasValidSubscription() && receipt.Type != StoreType.FreeTrial && receipt.Type != StoreType.None;
        }

        /// <summary>
        /// Loads the stored profile, then brings it up to date with the server.
        /// </summary>
        public async Task Init()
        {
            // File storage is prepared before LoadProfile reads through it. The server sync then
            // either initializes a missing profile or refreshes the screenshot totals.
            await _fileStorage.Init();
            _localProfile = LoadProfile();

            await UpdateLocalProfileWithServerChangesAsync(default(CancellationToken));
        }

        public async Task ClearSubscriptionInfo()
        {
            using (await _syncRoot.AcquireAsync())
            {
                // Like the other setters below, this does nothing when no profile exists, so no
                // empty profile is written.
                if (Profile == null)
                {
                    return;
                }

                Profile.SubscriptionReceipt = null;
                await SaveProfileAsync(Profile, default(CancellationToken));
            }
        }

        /// <summary>
        /// Adds the instruments the profile does not have yet and sends the whole list.
        /// </summary>
        public async Task AddInstruments(IList<UserInstrumentModel> instruments)
        {
            // Starts from a copy of the current list, or an empty one, and appends incoming
            // instruments whose Uic is not already present. Example: stored Uic 1 and 2 with
            // incoming 2 and 3 give 1, 2, 3, which then replaces the whole list on the server.
            var merged = (Profile?.Instruments ?? new List<UserInstrumentModel>()).ToList();
            merged.AddRange(instruments.Where(i => merged.All(m => m.Uic != i.Uic)));

            await ReplaceInstrumentListAsync(merged, default(CancellationToken));
        }

        public async Task UpdateProfile(string firstName, string lastName, string description, CancellationToken cancellationToken)
        {
            await UpdateProfileAsync(firstName, lastName, description, cancellationToken);
        }

        public async Task UpdateProfile(IList<UserInstrumentModel> instruments, CancellationToken cancellationToken)
        {
            await ReplaceInstrumentListAsync(instruments, cancellationToken);
        }

        public async Task UpdateProfile(IList<string> recentSearches)
        {
            await UpdateRecentSearchesAsync(recentSearches, default(CancellationToken));
        }

        /// <summary>
        /// Keeps the picked cover as a local temp file and links to it.
        /// </summary>
        public async Task<AssetLink> UpdateTempCoverImage(string filename, byte[] cover)
        {
            using (var stream = new MemoryStream(cover))
            {
                // A null filename falls back to the constant profile temp name. The profile and
                // the server are not touched, and the link carries the path the storage returns.
                var path = await _fileStorage.AddOrUpdateLocalTempFile(filename ?? Utils.Constants.Image.FileName.ProfileTemp, stream);
                return new AssetLink(path);
            }
        }

        public async Task<AssetModel> UpdateCoverImage(byte[] cover, CancellationToken cancellationToken)
        {
            using (await _syncRoot.AcquireAsync())
            {
                return await UploadProfileCoverImageAsyncInternal(cover, cancellationToken);
            }
        }

        /// <summary>
        /// Creates the server profile from the sign-up info, then loads it.
        /// </summary>
        public async Task<bool> RegisterProfile(ISignupInfo signupInfo, CancellationToken cancellationToken)
        {
            try
            {
                // The new server profile carries this device's id and the sign-up names and cover
                // URL. A null answer, or any PlatformInvokeException after it is tracked, returns
                // false, and no local profile is written.
                var created = await _userProfilePlatform.Invoke2(api => api.CreateUser(new UserProfileCreateModel
                {
                    DeviceToken = _deviceUserTokenService.GetDeviceId(),
                    FirstName = signupInfo.FirstName,
                    LastName = signupInfo.LastName,
                    CoverUrl = signupInfo.CoverUrl
                }, cancellationToken), maskCancelled: false);

                if (created == null)
                {
                    return false;
                }
            }
            catch (PlatformInvokeException ex)
            {
                _errorTrackingService.TrackError(ex);
                return false;
            }

            // Success needs both a profile after initialization and a non-empty user id on it.
            return await TryInitializeProfileAsync(cancellationToken) && IsRegistered;
        }

        public async Task UpdateScreenshotInfo(UserScreenshotInfoModel screenshotInfo)
        {
            await SetTotalScreenshotInfoAsyncInternal(screenshotInfo, default(CancellationToken));
        }

        public async Task UpdateMaintenanceMessageId(string messageId)
        {
            using (await _syncRoot.AcquireAsync())
            {
                await SetLastMaintenanceMessageIdAsyncInternal(messageId, default(CancellationToken));
            }
        }

        public UserScreenshotInfoModel GetScreenshotInfo()
        {
            return Profile?.ScreenshotInfo;
        }

        public async Task SaveSubscriptionReceiptLocal(ReceiptModel receipt)
        {
            using (await _syncRoot.AcquireAsync())
            {
                if (Profile == null)
                {
                    return;
                }

                Profile.SubscriptionReceipt = receipt;
                await SaveProfileAsync(Profile, default(CancellationToken));
            }
        }

        public Task<bool> RefreshLocal(CancellationToken cancellationToken = default)
        {
            return TryInitializeProfileAsync(cancellationToken);
        }

        public Task DeleteProfile()
        {
            ResetProfile();
            ProfileUpdated?.Invoke(this, EventArgs.Empty);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Allowed while the user's count is below the limit; an allowed screenshot is counted
        /// unless updateInfo is false.
        /// </summary>
        public async Task<bool> IsScreenshotingAllowed(bool updateInfo = true)
        {
            // Example: with limit 5 and count 4, the screenshot is allowed and count 5 is
            // recorded. The next call is then refused, because 5 < 5 is false.
            var limit = await _localScreenshotInfoManager.GetScreenshotLimit();
            var isAllowed = ScreenshotCount < limit;

            // Without a profile the screenshot can still be allowed, since the count reads as
            // zero, but nothing is counted.
            if (isAllowed && updateInfo && Profile != null)
            {
                var screenshotInfo = new UserScreenshotInfoModel
                {
                    TotalScreenshotsCount = ScreenshotCount + 1,
                    LastScreenshotDate = DateTime.UtcNow,
                    IsSynced = false
                };

                try
                {
                    // The record is marked unsynced. SetTotalScreenshotInfoAsyncInternal saves it
                    // locally only when the server accepts it, so the catch below does that save
                    // itself.
                    await UpdateScreenshotInfo(screenshotInfo);
                }
                catch (PlatformInvokeException ex)
                {
                    // The count is kept on this device and sent again with the next screenshot.
                    _log.Warn($"Screenshot count could not be sent: {ex.Message}");
                    Profile.ScreenshotInfo = screenshotInfo;
                    await _localScreenshotInfoManager.SaveScreenshotInfo(Profile.UserId, screenshotInfo);
                    await SaveProfileAsync(Profile, default(CancellationToken));
                }
            }

            return isAllowed;
        }

        /// <summary>
        /// The push service is detached before the lock is taken, and the event is raised after the
        /// using block ends, so handlers run without _syncRoot held.
        /// </summary>
        public async Task ClearUserData()
        {
            // The push service's player no longer belongs to the user.
            await _notificationService.DetachUserProfile();

            using (await _syncRoot.AcquireAsync())
            {
                ResetProfile();
            }

            ProfileUpdated?.Invoke(this, EventArgs.Empty);
        }

        public Task<bool> CheckScreenCaptureAllowed()
        {
            return Task.FromResult(Profile?.IsScreenCaptureAllowed ?? false);
        }

        /// <summary>
        /// A break is the app going idle for the parts that keep a seat or a page alive; being
        /// active again wakes them.
        /// </summary>
        public void SendStatusUpdate(Core.Analytics.User.Activity activity)
        {
            // Every activity other than Break publishes false.
            Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new Messages.AppIdleChangedMessage(this, activity == Core.Analytics.User.Activity.Break));
        }

        /// <summary>
        /// IsSeatLimitReached reads its DynamicSeat result code from this saved session.
        /// ToLocalProfile keeps the session across server refreshes of the same user.
        /// </summary>
        public async Task UpdateExtendableDynamicSession(SeatGroupWithSeatModel sessionModel)
        {
            using (await _syncRoot.AcquireAsync())
            {
                if (Profile == null)
                {
                    return;
                }

                Profile.LastSavedSession = sessionModel;
                await SaveProfileAsync(Profile, default(CancellationToken));
            }
        }

        public async Task SaveDeviceTime()
        {
            using (await _syncRoot.AcquireAsync())
            {
                if (Profile == null)
                {
                    return;
                }

                // Stored in UTC. Like the saved session, it survives a server refresh only for the
                // same user id.
                Profile.DeviceSavedUtcTime = DateTime.UtcNow;
                await SaveProfileAsync(Profile, default(CancellationToken));
            }
        }

        public async Task<bool> CheckHasDependencies(CancellationToken cancellationToken = default)
        {
            // A null answer counts as no dependencies. Exceptions from the call reach the caller.
            var result = await _userProfilePlatform.Invoke2(api => api.CheckUserHasDependencies(cancellationToken), maskCancelled: false);
            return result?.UserHasDependencies ?? false;
        }

        #endregion
    }

    /// <summary>
    /// Result of TryGetTotalScreenshotInfoAsync. NoScreenshots carries meaning only when Success is
    /// true, and it is false on failure.
    /// </summary>
    public class UpdatedScreenshotCountResult
    {
        public bool Success { get; set; }
        public bool NoScreenshots { get; set; }
        /// <summary>
        /// Set to zero on both paths that build this result in this file.
        /// </summary>
        public int NumberOfNewScreenshots { get; set; }
    }
}
