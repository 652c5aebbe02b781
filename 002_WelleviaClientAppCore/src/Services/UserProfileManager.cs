using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.ResourceAccess;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.Core.Shared;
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
using Polly;
using FilePath = Wellevia.ClientApp.Core.Infrastructure.FilePath;
using ClientContracts = Wellevia.ClientApp.Core.Models;
using Xamarin.Essentials;

using static Wellevia.ClientApp.Core.Shared.RetryStrategyFactory;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Encapsulates management of the locally stored UserProfile.
    /// </summary>
    public partial class UserProfileManager : IUserProfileManager
    {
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
        private readonly SemaphoreSlim _syncRoot;

        private LocalUserProfile _localProfile;

        public event EventHandler<EventArgs> ProfileUpdated;

        /// <summary>
        /// Reads Profile without a null check, so this requires a stored profile.
        /// </summary>
        public bool IsRegistered => Profile.UpdatedAt != null;

        public int ScreenshotCount => Profile?.TotalScreenshotInfo?.ScreenshotCount ?? 0;

        /// <summary>
        /// Null when there is no profile, no screenshot info or no retrieved message.
        /// </summary>
        public string LastMaintenanceMessageId => Profile?.TotalScreenshotInfo?.LastRetrievedMessage?.MessageId ?? null;

        /// <summary>
        /// Local copy of the person's profile, which is updated on CRUD device and from the server.
        /// </summary>
        /// <value>The profile.</value>
        public LocalUserProfile Profile => _localProfile ?? (_localProfile = _fileStorage.Load<LocalUserProfile>(ProfileFilename));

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
            _log = Mvx.IoCProvider.Resolve<IMvxLog>();
            // A count of 1 makes this a single-entry lock that serializes all profile writes
            // through the public methods.
            _syncRoot = new SemaphoreSlim(1);
        }

        public async Task<bool> AddRecentSearchAsync(string publicationId, CancellationToken cancellationToken)
        {
            // The new id is placed first so it stays at the front after merging with the stored
            // searches.
            var recentSearches = new List<string> { publicationId };
            // Stored searches are only appended when the user has at least one screenshot; with a
            // count of zero only the new id is sent.
            if (ScreenshotCount != 0 && Profile.TotalScreenshotInfo != null && 
                Profile.TotalScreenshotInfo.RecentSearches.Count != 0)
            {
                recentSearches.AddRange(Profile.TotalScreenshotInfo.RecentSearches);
            }
            var result = await AddRecentSearchesAsync(recentSearches, cancellationToken);
            return result;
        }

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

        public async Task<AssetLink> GetProfileCoverImageAsync(string filename, byte[] cover, CancellationToken cancellationToken)
        {
            var profile = await LoadProfileFromServerAsync(cancellationToken);

            if (profile?.Cover != null && profile.Cover.HasMedium)
            {
                // The image is downloaded when the server filename differs from the requested one
                // or no bytes were passed in; a download failure is tracked and the old bytes are
                // kept.
                if (profile.Cover.MediumFilename != filename || cover == null)
                {
                    try
                    {
                        var assetLink = new AssetLink {AssetUrl = profile.Cover.Medium.Url, Token = profile.Cover.Medium.Token};
                        var dataStream = await _imageService.DownloadImageAsync(assetLink);
                        var ms = new MemoryStream();
                        dataStream.CopyTo(ms);
                        cover = ms.ToArray();
                    }
                    catch (Exception ex)
                    {
                        _errorTrackingService.TrackError(ex);
                    }
                }

                if (_localProfile.Cover == null || _localProfile.Cover.MediumFilename != filename)
                {
                    if (_localProfile.Cover == null)
                    {
                        _localProfile.Cover = new ProfilePictureInfoModel();
                    }
                    _localProfile.Cover.MediumFilename = filename;
                    _localProfile.Cover.Medium.LastChanged = DateTime.UtcNow;
                    await _fileStorage.SaveAsync(_localProfile, ProfileFilename, cancellationToken);
                }

                // The link always points at the server's medium cover, whether or not the download
                // above succeeded.
                return new AssetLink{AssetUrl = profile.Cover.Medium.Url, Token = profile.Cover.Medium.Token};
            }

            // Null means the server profile could not be loaded or has no medium cover.
            return null;
        }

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

        public async Task<bool> SetTotalScreenshotInfoAsync(Wellevia.Platform.Contracts.Profiles.TotalScreenshotInfoModel totalScreenshotInfo, CancellationToken cancellationToken)
        {
            // This is read before the local count is updated further down, so the notification and
            // the log line both compare against the value from before this sync.
            var currentScreenshotCount = Profile.TotalScreenshotInfo.ScreenshotCount;
            // The notification is scheduled only when the incoming count grew, for example local 3
            // and incoming 4 gives one new screenshot and the singular title, while local 3 and
            // incoming 6 gives three and the plural title.
            if (totalScreenshotInfo.ScreenshotCount > currentScreenshotCount)
            {
                var addedScreenshotCount = totalScreenshotInfo.ScreenshotCount - currentScreenshotCount;
                var notificationTitle = addedScreenshotCount == 1 ? _dialogService.MusicIsPlaying : _dialogService.MusicAreReady;
                _notificationService.ScheduleDailyNotification(NotificationCategoryEnum.ImagesUploaded, notificationTitle, _dialogService.MusicOnWellevia, Profile.TotalScreenshotInfo.ScreenshotCount);
            }

            // The outer loop polls the server total until the retry policy gives up or returns
            // null, then the inner loop pages screenshot infos using the continuation token from
            // that total; the method only returns after a break out of the outer loop.
            while (true)
            {
                // The policy retries while the server count is not above the local count, up to 5
                // times, 5 seconds apart; after the last attempt it returns the final result as
                // is, even if it is still not higher.
                var totalScreenshotInfoFromServerResult = await Policy
                    .HandleResult<Wellevia.Platform.Contracts.Profiles.TotalScreenshotInfoModel>(x =>
                        x.ScreenshotCount <= Profile.TotalScreenshotInfo.ScreenshotCount)
                    .WaitAndRetryAsync(Simple(TimeSpan.FromSeconds(5), 5), (result, timespan, context) =>
                    {
                    })
                    .ExecuteAsync(async () => await GetTotalScreenshotInfoAsync(cancellationToken));

                if (totalScreenshotInfoFromServerResult == null || cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                while (true)
                {
                    // The policy retries while a page comes back with no screenshot infos, 5
                    // times, 5 seconds apart; an empty final page is still passed on to the code
                    // below.
                    var screenshotInfoResult = await Policy
                        .HandleResult<Wellevia.Platform.Contracts.Profiles.UserScreenshotInfoModel>(x => x.ScreenshotInfos == null || x.ScreenshotInfos.Count == 0)
                        .WaitAndRetryAsync(Simple(TimeSpan.FromSeconds(5), 5), (result, timespan, context) =>
                        {
                        })
                        .ExecuteAsync(async () => await GetUserScreenshotInfoAsync(

#pragma warning disable DF0027
                            takeFullAmount: true, continuationToken: totalScreenshotInfoFromServerResult.ContinuationToken, cancellationToken: cancellationToken));
#pragma warning restore DF0027

                    if (screenshotInfoResult == null || cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    // This takes the lock on its own, so this method must not be called while the
                    // caller already holds _syncRoot; SemaphoreSlim is not reentrant and would
                    // deadlock.
                    await SetTotalScreenshotInfoAsyncInternal(screenshotInfoResult, cancellationToken);

                    _log.Info(
                        $"Screenshot Count | UserProfile: {currentScreenshotCount},    AA: {totalScreenshotInfo.ScreenshotCount},    Server: {screenshotInfoResult.TotalScreenshotInfo.ScreenshotCount}");

                    await AddRecentSearchesAsync(screenshotInfoResult.TotalScreenshotInfo.RecentSearches, cancellationToken);

                    await SetLastMaintenanceMessageIdAsync(screenshotInfoResult.TotalScreenshotInfo.LastRetrievedMessage?.MessageId, cancellationToken);
                }
            }

            return true;
        }

        public async Task<bool> SetTotalScreenshotInfoAsyncInternal(Wellevia.Platform.Contracts.Profiles.UserScreenshotInfoModel screenshotInfo, CancellationToken cancellationToken)
        {
            using (await _syncRoot.AcquireAsync())
            {
                try
                {
                    // The same reset and single retry as for the cover upload is applied when the
                    // server reports the profile as not found.
                    await _localScreenshotInfoManager.UpsertLocalScreenshotsAndSettingsAsync(screenshotInfo, cancellationToken);
                }
                catch (PlatformInvokeException ex) when (ex.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    // If the connection was changed from test to live, the profile and the image will
                    // still be available in the cache. But the access on the server in the new connection will fail.
                    // We then need to reset the profile info in the app
                    ResetProfile();

                    // Then initialize the new profile and retry
                    await TryInitializeProfileAsyncInternal(cancellationToken);
                    await _localScreenshotInfoManager.UpsertLocalScreenshotsAndSettingsAsync(screenshotInfo, cancellationToken);
                }
            }

            return true;
        }

        public async Task<bool> UpdateLocalProfileWithServerChangesAsync(CancellationToken cancellationToken)
        {
            if (Profile == null)
            {
                await TryInitializeProfileAsync(cancellationToken);

                return Profile != null;
            }

#pragma warning disable DF0027
            // With a stored profile only the screenshot totals are refreshed; initialization
            // happens only when no profile is stored yet.
            return (await TryGetTotalScreenshotInfoAsync()).Success;
#pragma warning restore DF0027
        }

        public async Task<bool> ResetCoverImageAsync(CancellationToken cancellationToken)
        {
            // Only the local cover record is cleared; nothing is sent to the server.
            Profile.Cover = new ProfilePictureInfoModel();
            await _fileStorage.SaveAsync(Profile, ProfileFilename, cancellationToken);
            return true;
        }

        private void ResetProfile()
        {
            _localProfile = null;
            // Both the cached instance and the stored file are cleared, so the next Profile read
            // loads from storage again instead of returning the stale object.
            LocalUserProfile.Delete();
        }

        private async Task<bool> SetLastMaintenanceMessageIdAsyncInternal(string messageId, CancellationToken cancellationToken)
        {
            // Saving is skipped when the id is unchanged, including when both are null.
            if (messageId == Profile.TotalScreenshotInfo.LastRetrievedMessage?.MessageId)
            {
                return true;
            }
            
            if (Profile.TotalScreenshotInfo.LastRetrievedMessage == null)
            {
                Profile.TotalScreenshotInfo.LastRetrievedMessage = new MaintenanceMessageModel();
            }
            Profile.TotalScreenshotInfo.LastRetrievedMessage.MessageId = messageId;
            await _fileStorage.SaveAsync(Profile, ProfileFilename, cancellationToken);

            return true;
        }

        private async Task<bool> AddRecentSearchesAsyncInternal(IList<string> recentSearches, CancellationToken cancellationToken)
        {
            // An empty or null list is reported as false and nothing is sent to the server.
            if (recentSearches == null || recentSearches.Count == 0)
            {
                return false;
            }

            if (Profile.TotalScreenshotInfo.RecentSearches != null)
            {
                // New searches come first, so Union keeps their order and drops duplicates already
                // stored, then the list is capped at 10; for example 2 new plus 10 stored with 1
                // overlap gives the 2 new and the first 8 remaining old ones.
                recentSearches = recentSearches.Union(Profile.TotalScreenshotInfo.RecentSearches).Take(10).ToList();
            }

            if (recentSearches.Count == 0)
            {
                return false;
            }

            // This goes through the public method and therefore takes _syncRoot, so it must not be
            // reached from code that already holds the lock.
            await UpdateRecentSearchesAsync(recentSearches, cancellationToken);

            return true;
        }

        private async Task<bool> TryInitializeProfileAsyncInternal(CancellationToken cancellationToken)
        {
            try
            {
                var deviceToken = _deviceUserTokenService.GetDeviceUniqueIdentifier();

                var userProfileNewModel = new UserProfileNewModel {DeviceToken = deviceToken};
                // The device's unique identifier is sent as the token, and the server response
                // carries both the user profile and the screenshot totals used below.
                var result = await _userProfilePlatform.PlatformRequest(api => api.UpdateUserProfileNotificationTokenAsync(userProfileNewModel, cancellationToken));

                // The profile must be set before the recent searches and screenshot info are
                // merged, because those steps read and write Profile.TotalScreenshotInfo.
                await SetProfileAsync(result.UserProfile, cancellationToken).ConfigureAwait(false);

                await AddRecentSearchesAsyncInternal(result.TotalScreenshotInfo?.RecentSearches, cancellationToken);
                

                // The screenshot counter function app maintains the users screenshot counter for faster retrieving
                // Here we're retrieving the screenshotCountInfo. If it doesn't exist for that user, 
                // a new info for the user will be created at the server side and returned.
                var updatedCsp = await _localScreenshotInfoManager.Get(cancellationToken) ?? new CountablePurchaseInfoModel();

                // We're performing an early check to update the screenshot count earlier just in case if it's not updated yet
                // Normally the later check should handle the case but as it also might not be updated yet at the time
                // of the comparison, we're performing this check. If we don't perform this check, App is always 
                // working with 0 screenshot info on every new startup attempt of the app and has to wait for the update of
                // screenshot counter
                await TryUpdateScreenshotInfoAsync(result.TotalScreenshotInfo, updatedCsp.ScreenshotCountInfo, updatedCsp.Countables, cancellationToken);

                // A changed non-zero count between server and local profile means the cached
                // scores no longer match this user, so the whole score disk cache is emptied; a
                // zero on either side skips this.
                if (result.TotalScreenshotInfo.ScreenshotCount > 0 &&
                    Profile.TotalScreenshotInfo.ScreenshotCount > 0 &&
                    result.TotalScreenshotInfo.ScreenshotCount != Profile.TotalScreenshotInfo.ScreenshotCount)
                {
                    Mvx.IoCProvider.Resolve<IScoreDiskCacheFactory>().RemoveAllScores();
                }


                // A NotFound or InternalServerError here is treated as the counter not yet
                // existing on the server; after a 3 second pause the total is polled up to 5 more
                // times, 10 seconds apart, until it exceeds the local count.
                try
                {
#pragma warning disable DF0027
                    await TryGetTotalScreenshotInfoAsync();
#pragma warning restore DF0027
                }
                catch (Exception e) when ((e as PlatformInvokeException)?.StatusCode == System.Net.HttpStatusCode.NotFound ||
                                          (e as PlatformInvokeException)?.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    await Task.Delay(TimeSpan.FromSeconds(3));

                    await Policy
                        .HandleResult<Wellevia.Platform.Contracts.Profiles.TotalScreenshotInfoModel>(x =>
                            x.ScreenshotCount <= Profile.TotalScreenshotInfo.ScreenshotCount)
                        .WaitAndRetryAsync(Simple(TimeSpan.FromSeconds(10), 5), (outcome, timespan, context) => { })
                        .ExecuteAsync(async () => await GetTotalScreenshotInfoAsync(cancellationToken));
                }

            }
            catch (PlatformInvokeException ex)
            {
                _log.Warn($"Could not synchronize UserProfile, PlatformInvoke has returned {ex.StatusCode}");
                _log.Warn($"Will retry in {TimeInterval.Default.Value}: {cancellationToken.IsCancellationRequested}");
                await Task.Delay(TimeInterval.Default.Value, cancellationToken);
            }

            return Profile != null;
        }

        /// <summary>
        /// Stores the two flags from the dependency check together with the current UTC time of the
        /// check.
        /// </summary>
        private async Task<bool> UpdateInYourHandsInternalAsync(UserDependenciesCheckOutputModel userDependenciesCheckOutputModel, CancellationToken cancellationToken)
        {
            var profile = Profile;
            profile.HasInYourHandsTuning = userDependenciesCheckOutputModel.HasTuningHistoryResults;
            profile.HasInYourHandsResult = userDependenciesCheckOutputModel.HasFormativeMomentsResult;
            profile.InYourHandsLastCheckedAt = DateTime.UtcNow;

            await _fileStorage.SaveAsync(profile, ProfileFilename, cancellationToken);
            
            return true;
        }

        /// <summary>
        /// Holds _syncRoot for the whole initialization, so the internal method and anything it
        /// calls must not take the lock again.
        /// </summary>
        public async Task<bool> TryInitializeProfileAsync(CancellationToken cancellationToken)
        {
            using (await _syncRoot.AcquireAsync())
            {
                var result = await TryInitializeProfileAsyncInternal(cancellationToken).ConfigureAwait(false);

                // Settings are fetched only after initialization, while still inside the lock,
                // whether or not a profile was created.
                await _userSettingsService.GetSettings();

                return result;
            }
        }

        /// <summary>
        /// The server profile is loaded before the lock is taken, because loading may reset and
        /// reinitialize the profile, which takes the same lock itself.
        /// </summary>
        public async Task<UpdatedScreenshotCountResult> TryGetTotalScreenshotInfoAsync()
        {
            var profile = await LoadProfileFromServerAsync(default);

            if (profile != null)
            {
                using (await _syncRoot.AcquireAsync())
                {
                    var updatedCsp = await _localScreenshotInfoManager.Get(default) ?? new CountablePurchaseInfoModel();

                    await TryUpdateScreenshotInfoAsync(profile.TotalScreenshotInfo, updatedCsp.ScreenshotCountInfo, updatedCsp.Countables, default);
                }

                return new UpdatedScreenshotCountResult
                {
#pragma warning disable DF0027
                    Success = true,
#pragma warning restore DF0027
                    NoScreenshots = Profile.TotalScreenshotInfo.ScreenshotCount == 0,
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

        private async Task<bool> UpdateRecentSearchesAsyncInternal(IList<string> recentSearches, CancellationToken cancellationToken)
        {
            _log.Debug($"Updating recent searches. Count public ids: {recentSearches?.Count}");

            // A fresh profile is used when none is stored, but it is only saved after the server
            // call succeeds.
            var localProfile = Profile ?? new LocalUserProfile();
            var screenshotInfo = new UserScreenshotInfoModel
            {
                TotalScreenshotInfo = new TotalScreenshotInfoModel
                {
                    RecentSearches = recentSearches
                }
            };
                
                
            // The local list is changed only after the server accepted it, so a failed call leaves
            // the stored searches untouched and returns false.
            try
            {
                await _userProfilePlatform.PlatformRequest(api => api.UpdateUserAsync(screenshotInfo, cancellationToken));

                localProfile.TotalScreenshotInfo.RecentSearches = recentSearches;
                await _fileStorage.SaveAsync(localProfile, ProfileFilename, cancellationToken);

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
                var userProfileUpdateError = await _userProfilePlatform.PlatformRequest(api => api.ValidateUserProfileNamesAsync(editProfileModel, cancellationToken));

                if (userProfileUpdateError.ErrorCode != UserProfileEditFunctionErrorCode.Success)
                {
                    return false;
                }

                Profile.FirstName = firstName;
                Profile.LastName = lastName;
                Profile.Description = description;
                await _fileStorage.SaveAsync(Profile, ProfileFilename, cancellationToken);
            }
            catch (PlatformInvokeException pie)
            {
                // The missing or gone profile is detected by matching text in the exception
                // message, not by status code; only then is the profile rebuilt and the edited
                // names written onto the new local copy.
                if (pie.Message.Contains("GoneHTTPS") || pie.Message.Contains("NotFoundHTTPS"))
                {
                    ResetProfile();
                    // Initialization runs through Task.Run, but it is still awaited before the
                    // edited values are saved, so the save always sees the reinitialized file.
                    await Task.Run(async () => await TryInitializeProfileAsyncInternal(cancellationToken));
                    // This reloads the profile from storage rather than using the cached Profile,
                    // and also stamps UpdatedAt, which makes IsRegistered true afterwards.
                    await SaveEditedProfileInformation(editProfileModel, cancellationToken);

                    return true;
                }

                _errorTrackingService.TrackError(pie);

                return false;
            }

            return true;
        }

        private async Task<bool> ReplaceInstrumentListAsyncInternal(IList<UserInstrumentModel> instruments, CancellationToken cancellationToken)
        {
            try
            {
                // Only a "NotValid" message turns into a false result; every other platform
                // failure is tracked and rethrown to the caller.
                await _userProfilePlatform.PlatformRequest(api => api.ValidateUserProfileInstrumentsAsync(instruments, cancellationToken));

                Profile.Instruments = instruments;
                await _fileStorage.SaveAsync(Profile, ProfileFilename, cancellationToken);
            }
            catch (PlatformInvokeException pie)
            {
                _errorTrackingService.TrackError(pie);

                if (pie.Message.Contains("NotValid"))
                {
                    return false;
                }

                throw;
            }

            return true;
        }

        private async Task<LocalUserProfile> LoadProfileFromServerAsync(CancellationToken cancellationToken)
        {
            try
            {
                var profile = await _userProfilePlatform
                    .PlatformRequest(api => api.GetUserProfileAsync(cancellationToken: cancellationToken))
                    .ConfigureAwait(false);

                return new LocalUserProfile(profile.UserProfile, profile.TotalScreenshotInfo);
            }
            catch (PlatformInvokeException pie)
            {
                // When the server no longer knows the profile, it is reset and reinitialized, and
                // the fresh local profile is returned in place of the server one; any other
                // failure gives null.
                if (pie.Message.Contains("GoneHTTPS") || pie.Message.Contains("NotFoundHTTPS"))
                {
                    ResetProfile();
                    // TryInitializeProfileAsync takes _syncRoot, so this path must not run under
                    // that lock; callers that reach it while holding the lock would block.
                    await TryInitializeProfileAsync(default(CancellationToken)).ConfigureAwait(false);

                    return Profile;
                }

                _errorTrackingService.TrackError(pie);

                return null;
            }
        }

        private async Task<AssetModel> UploadCoverImageAsyncInternal(byte[] cover, CancellationToken cancellationToken)
        {
            var profile = await LoadProfileFromServerAsync(cancellationToken);

            // The cover filename is derived from the MD5 hash of the image bytes, so the same
            // image always maps to the same filename.
            string filename = PictureFileHelper.GetCoverFilename(_cryptoService.ComputeMD5Hash(cover));
            var uploadUserProfileImageResult = await _userProfilePlatform.PlatformRequest(api => api.UploadUserProfileImageAsync(
                                                                           new UserProfileImageUploadModel { ImageExtension = "jpeg", Medium = 1 },
                                                                           cancellationToken));

            if (profile?.Cover != null && profile.Cover.HasMedium)
            {
                var assetLink = new AssetLink { AssetUrl = profile.Cover.Medium.Url, Token = profile.Cover.Medium.Token };
                // The cached asset files for the current server cover are removed only when the
                // new image has the same filename as the local cover, so a re-upload of identical
                // bytes is downloaded fresh.
                if (filename == _localProfile?.Cover?.MediumFilename)
                {
                    await _imageDownloader.DeleteAssetFilesAsync(assetLink, default);
                }
            }

            // The local record is written before the image bytes are uploaded, so a failed upload
            // leaves the new filename stored locally.
            if (_localProfile.Cover == null)
            {
                _localProfile.Cover = new ProfilePictureInfoModel();
            }

            _localProfile.Cover.MediumFilename = filename;
            _localProfile.Cover.Medium.LastChanged = DateTime.UtcNow;
            await _fileStorage.SaveAsync(_localProfile, ProfileFilename, cancellationToken);

            string accountName = null;
            string credential = null;

            // With no Medium target in the result, the upload is still attempted with a null
            // account name and credential.
            if (uploadUserProfileImageResult.Medium != null)
            {
                accountName = uploadUserProfileImageResult.Medium.AccountName;
                credential = uploadUserProfileImageResult.Medium.Credentials.FirstOrDefault();
            }

            await _imageService.UploadImageAsync(cover, accountName, credential);

            return uploadUserProfileImageResult;
        }

        private async Task<bool> SaveEditedProfileInformation(UserProfileEditModel editProfileModel, CancellationToken cancellationToken)
        {
            var localProfile = await _fileStorage
                .LoadAsync<LocalUserProfile>(ProfileFilename, cancellationToken)
                .ConfigureAwait(false);

            localProfile.FirstName = editProfileModel.FirstName;
            localProfile.LastName = editProfileModel.LastName;
            localProfile.Description = editProfileModel.Description;
            localProfile.UpdatedAt = DateTime.UtcNow;

            await _fileStorage.SaveAsync(localProfile, ProfileFilename, cancellationToken);

            return true;
        }

        private async Task<bool> TryUpdateScreenshotInfoAsync(TotalScreenshotInfoModel totalScreenshotInfoModel, CountablePurchaseCountInfoModel spi, List<CountablePurchaseModel> cps, CancellationToken cancellationToken)
        {
            // A new count info is built from copies of the given values, so the saved model does
            // not share the caller's version list.
            var newCountablePurchaseInfoModel = new CountablePurchaseInfoModel();
            newCountablePurchaseInfoModel.ScreenshotCountInfo = new CountablePurchaseCountInfoModel
            {
                ScreenshotVersion = spi.ScreenshotVersion,
                ScreenshotCountPerVersion = spi.ScreenshotCountPerVersion.ToList(),
                Limit = spi.Limit
            };

            var profile = await LoadProfileFromServerAsync(cancellationToken);
            // The local totals are overwritten only when the server profile could be loaded;
            // otherwise nothing changes and the method still returns true.
            if (profile != null)
            {
                Profile.TotalScreenshotInfo.ScreenshotCount = totalScreenshotInfoModel.ScreenshotCount;
                Profile.TotalScreenshotInfo.RecentSearches = totalScreenshotInfoModel.RecentSearches.ToList();
                Profile.TotalScreenshotInfo.LastRetrievedMessage = totalScreenshotInfoModel.LastRetrievedMessage;

                // Countable purchases are saved only for a positive screenshot version; a missing
                // or zero version leaves the stored purchase info as it was.
                if (spi.ScreenshotVersion.HasValue && spi.ScreenshotVersion.Value > 0)
                {
                    newCountablePurchaseInfoModel.Countables = cps;

                    _localScreenshotInfoManager.Save(newCountablePurchaseInfoModel);
                }

                await _fileStorage.SaveAsync(Profile, ProfileFilename, cancellationToken);
            }

            return true;
        }
    }

    public class UpdatedScreenshotCountResult
    {
        public bool Success { get; set; }
        public bool NoScreenshots { get; set; }
        public int NumberOfNewScreenshots { get; set; }
    }
}
