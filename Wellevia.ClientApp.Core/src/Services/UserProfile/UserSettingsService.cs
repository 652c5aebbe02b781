/*
 * Keeps the user's settings model in memory, backed by one UserSettings entry in the user profile
 * store. On load, the last stored entry wins, the entries before it are deleted, and its JSON
 * becomes the model. When nothing can be loaded, defaults are built and saved as a synced entry.
 * Property setters make sure a model exists, change it and write the entry back at once. A
 * semaphore that cannot be entered twice guards loading and default creation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Settings;

namespace Wellevia.ClientApp.Core.Services.UserProfile {
    public partial class UserSettingsService : IUserSettingsService {
        private readonly SemaphoreSlim _semaphoreSlim;
        private readonly IMvxLog _log;
        private IUserProfileDataStore _dataStore;
        private UserProfileEntry _settingsEntry;
        /// <summary>
        /// The model and the entry that stores it; SaveSettings writes the model's JSON into this
        /// entry.
        /// </summary>
        private UserSettingsModel _settingsModel;

        private const double DefaultFullWidthScoreSrollSpeedMultiplier = 1d;
        private const double DefaultFullWidthScoreMeaninglesSectionRatio = 0.3d;

        /// <inheritdoc />
        public UserSettingsService(IMvxLogProvider logProvider) {
            _log = logProvider.GetLogFor<UserSettingsService>();
            _semaphoreSlim = new SemaphoreSlim(1, 1);

            //load user profile from the database
            InitUserSettings();
        }

        /// <inheritdoc cref="IUserSettingsService.FullWidthScoreScrollSpeedMultiplier" />
        public double FullWidthScoreScrollSpeedMultiplier {
            // Before any settings are loaded, the default value is returned without touching the
            // store.
            get => _settingsModel?.FullWidthScoreScrollSpeedMultiplier ?? DefaultFullWidthScoreSrollSpeedMultiplier;
            set {
                // A setter called before loading finishes gets defaults to change, so
                // _settingsEntry exists for SaveSettings.
                InitDefaults();
                _settingsModel.FullWidthScoreScrollSpeedMultiplier = value;
                SaveSettings();
            }
        }

        /// <inheritdoc cref="IUserSettingsService.MeaninglessPageSectionRatio" />
        public double MeaninglessPageSectionRatio {
            get => _settingsModel?.MeaninglessPageSectionRatio ?? DefaultFullWidthScoreMeaninglesSectionRatio;
            set {
                InitDefaults();
                _settingsModel.MeaninglessPageSectionRatio = value;
                SaveSettings();
            }
        }

        /// <inheritdoc />
        public Task<IList<T>> GetDistinctAsync<T>(string column, string condition) {
            return _dataStore.QueryDistinct<T>(column, condition);
        }

        /// <inheritdoc />
        public Task RemoveAsync(string condition) {
            return _dataStore.DeleteWhere(condition);
        }

        /// <inheritdoc />
        public Task GetSettings() {
            // Each call reloads from the store and replaces the in-memory model.
            return InitUserSettings();
        }

        /// <inheritdoc />
        public async Task<UserSettingsModel> GetSettingAsync() {
            await InitUserSettings();
            return _settingsModel;
        }

        /// <inheritdoc />
        public void Reset() {
            // After everything is deleted, the model is cleared so InitDefaults rebuilds and saves
            // fresh defaults.
            _dataStore.DeleteAllCompletely().GetAwaiter().GetResult();
            _settingsModel = null;
            InitDefaults();
        }

        #region UserProfile

        private void InitDefaults() {
            // Returns before taking the lock when a model exists; only a missing model reaches the
            // save below.
            if(_settingsModel != null) {
                return;
            }

            _semaphoreSlim.Wait();
            _log.Info($"Enter lock in {nameof(InitDefaults)}");
            try {
                _settingsModel = LoadDefaults();
                _settingsEntry = new UserProfileEntry {
                    EntryType = UserProfileEntryTypes.UserSettings,
                    Name = UserProfileEntryTypes.UserSettings,
                    Data = JsonConvert.SerializeObject(_settingsModel),
                    // The defaults are no change of the user's: they stand in until the entry
                    // stored for the user is pulled, and are pushed only once changed.
                    IsSynced = true
                };
                // Saved synchronously while the lock is held, so the entry exists before the lock
                // is released.
                _dataStore.SaveOrUpdate(_settingsEntry).GetAwaiter().GetResult();
            }
            finally {
                _semaphoreSlim.Release();
                _log.Info($"Release lock in {nameof(InitDefaults)}");
            }
        }

        private async Task InitUserSettings() {
            // The store is resolved again on each load, and _dataStore is set before the lock is
            // taken.
            _dataStore = Mvx.IoCProvider.Resolve<IUserProfileDataStore>();
            await _semaphoreSlim.WaitAsync();
            _log.Info($"Enter lock in {nameof(InitUserSettings)}");
            try {
                var savedSettings = await _dataStore.GetAll(UserProfileEntryTypes.UserSettings);
                // The last entry returned wins. With three stored entries, the first two are
                // deleted and the third is kept.
                _settingsEntry = savedSettings?.LastOrDefault();
                // The entries it wins over (defaults made before the stored entry was pulled) go.
                foreach(var beaten in savedSettings?.Take(savedSettings.Count - 1) ?? Enumerable.Empty<UserProfileEntry>())
                    await _dataStore.DeleteItemAsync(beaten, false);
                if(_settingsEntry != null && _settingsEntry.Data != null) {
                    _settingsModel = JsonConvert.DeserializeObject<UserSettingsModel>(_settingsEntry.Data);
                    // Returning here still releases the lock in finally, but skips the defaults
                    // below.
                    return;
                }
            }
            catch(System.Exception ex) {
                _log.Error($"Error on getting user settings: {ex.Message}");
            }
            finally {
                _semaphoreSlim.Release();
                _log.Info($"Release lock in {nameof(InitUserSettings)}");
            }

            // Called only after the lock is released, because InitDefaults waits on the same
            // one-count semaphore. Calling it inside would block forever. A load error also lands
            // here. If a model is already held, nothing changes.
            InitDefaults();
        }

        /// <summary>
        /// The settings a user starts with.
        /// </summary>
        private UserSettingsModel LoadDefaults() {
            return new UserSettingsModel {
                FullWidthScoreScrollSpeedMultiplier = DefaultFullWidthScoreSrollSpeedMultiplier,
                MeaninglessPageSectionRatio = DefaultFullWidthScoreMeaninglesSectionRatio
            };
        }

        /// <summary>
        /// Writes the current settings back into their entry.
        /// </summary>
        private void SaveSettings() {
            // Needs _settingsEntry, which a load or InitDefaults sets; the update is awaited
            // synchronously.
            _settingsEntry.Data = JsonConvert.SerializeObject(_settingsModel);
            _dataStore.SaveOrUpdate(_settingsEntry).GetAwaiter().GetResult();
        }
        #endregion
    }
}
