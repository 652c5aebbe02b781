using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.ScoreViewer.Shared;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Platform.Contracts.Search;
using Wellevia.Shared;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Pulls preset symbols from the server page by page and mirrors them into the local symbol
    /// store, tracking progress in the preset symbol sync record.
    /// </summary>
    public class PresetSymbolService : IPresetSymbolService
    {
        private readonly IPlatformInvoke<IPresetSymbolsApi> _presetSymbolsApi;
        private readonly IPlatformInvoke<ISearchApi> _searchApi;
        private readonly IDataStore<AppSyncInfo> _appSyncInfoDataStore;
        private readonly IPresetSymbolDataStore _presetSymbolDataStore;
        private readonly IUserProfileService _userProfileService;

        private IMvxLog _log = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<PresetSymbolService>();

        public PresetSymbolService(
            IPlatformInvoke<IPresetSymbolsApi> presetSymbolsApi,
            IPlatformInvoke<ISearchApi> searchApi,
            IDataStore<AppSyncInfo> appSyncInfoDataStore,
            IPresetSymbolDataStore presetSymbolDataStore,
            IUserProfileService userProfileService)
        {
            _presetSymbolsApi = presetSymbolsApi;
            _searchApi = searchApi;
            _appSyncInfoDataStore = appSyncInfoDataStore;

            _presetSymbolDataStore = presetSymbolDataStore;

            _userProfileService = userProfileService;
        }

        async Task<AppSyncInfo> GetSyncInfoAsync() =>
            await _appSyncInfoDataStore.GetAsync(AppSyncInfoIDResource.PresetSymbolID);

        /// <summary>
        /// Reads the existing record first so its other fields, such as the version, survive the
        /// replace.
        /// </summary>
        async Task SetUpdateSyncInfoAsync(ulong lastSyncUnixDateTime)
        {
            var syncInfo = await GetSyncInfoAsync().ConfigureAwait(false);
            syncInfo.LastSyncUnixDateTime = lastSyncUnixDateTime;

            await _appSyncInfoDataStore.InsertOrReplaceAsync(syncInfo).ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches only the first page of up to 250 symbols newer than the stored sync point; a
        /// longer backlog is picked up by later calls. The timeout parameter is not used here.
        /// </summary>
        public async Task RetrivePagedResultAsync(int retryTimeoutInMilliseconds)
        {
            const int SyncPageSize = 250;

            var syncInfo = await GetSyncInfoAsync();

            (int ms, int ticks) DiffInMs(DateTime dt) { var diff = DateTime.UtcNow.Subtract(dt); return ((int)diff.TotalMilliseconds, (int)diff.Ticks); }

            var startTime = DateTime.UtcNow;

            var pageViewModel = new PageViewModel()
            {
                IncludingTotalCount = false,
                StartIndex = 0,
                PageSize = SyncPageSize,
                Context = new SignalRPageModel(syncInfo.Version, syncInfo.LastSyncUnixDateTime),
            };

            // Starts from the stored sync point so an empty page leaves it unchanged rather than
            // resetting it.
            ulong lastSyncUnixDateTime = syncInfo.LastSyncUnixDateTime;
            try
            {
                var pageOfSymbols = await _presetSymbolsApi.Invoke(x => x.GetPresetSymbolsAsync(pageViewModel)).ConfigureAwait(false);

                _log?.Info($"get.{DiffInMs(startTime).ms,5}ms Recv: Count = {pageOfSymbols.TotalCount}; version {syncInfo.Version}; LastSyncUnixDateTime {syncInfo.LastSyncUnixDateTime}");

                // Each symbol is saved before the sync point advances past it, so a failure part
                // way leaves later symbols to be fetched again.
                foreach (var item in pageOfSymbols)
                {
                    await PostAFontAsync(item).ConfigureAwait(false);

                    // Keeps the newest timestamp seen, in Unix milliseconds; items arriving out of
                    // order cannot move the sync point backwards.
                    var itemLastUpdated = (ulong)item.LastUpdatedDateTime.ToUnixTimeMilliseconds();
                    if (lastSyncUnixDateTime < itemLastUpdated)
                        lastSyncUnixDateTime = itemLastUpdated;

                    _log?.Debug($"save.{DiffInMs(startTime).ms,5}ms {item.Id} v{item.Version} Done");
                }
            }
            catch (PlatformInvokeException ex)
            {
                _log?.Info($"get.{DiffInMs(startTime).ms,5}ms PlatformInvokeException: {ex.ErrorResponse?.Status}: {ex.ErrorResponse?.Title}");
                throw;
            }

            _log?.Debug($"get.{DiffInMs(startTime).ms,5}ms Finally: Saved the last updated date");

            // Written only after every item on the page was saved.
            await SetUpdateSyncInfoAsync(lastSyncUnixDateTime);
        }

        /// <summary>
        /// Maps the server model onto a store row and upserts it by ID, so repeated syncs of the
        /// same symbol overwrite rather than duplicate.
        /// </summary>
        public async Task PostAFontAsync(PresetSymbolModel item)
        {
            var storeItem = new PresetSymbolStoreItem
            {
                Description = item.Description,
                ID = item.Id,
                LinkType = (int)item.LinkType,
                RevisionId = item.CurrentRevisionId,
                Categories = item.Categories,
                SubCategories = item.SubCategories,
                Version = item.Version,
                Text = item.Text,
                Tags = item.Tags,
                AvailableToUsers = item.AvailableToUsers,
                LastUpdatedDateTime = item.LastUpdatedDateTime.ToUnixTimeMilliseconds(),
                Called = item.Called,
                PresetSymbolCallOrder = item.PresetSymbolCallOrder,
                PresetSymbolGroup = item.PresetSymbolGroup,
                PresetSymbolSubGroup = item.PresetSymbolSubGroup,
            };

            await _presetSymbolDataStore.InsertOrReplaceAsync(storeItem).ConfigureAwait(false);
        }

        /// <summary>
        /// Strips every ".json" occurrence, not only a trailing one; null input gives null.
        /// </summary>
        public string GetIdFromPresetSymbolFileName(string id) => id?.Replace(".json", "");
    }

    public class PresetSymbolsSettingsService : IPresetSymbolsSettingsService
    {
        internal const int DefaultSymbolSize = 4;
        internal const string DefaultSymbolColor = "#000000";

        private readonly IDataStore<PresetToolWindowSettings> _presetToolWindowSettings;

        public PresetSymbolsSettingsService(IDataStore<PresetToolWindowSettings> presetToolWindowSettings)
        {
            _presetToolWindowSettings = presetToolWindowSettings;
        }

        /// <summary>
        /// Returns the first stored settings row, creating and saving defaults on first use so
        /// callers never get null.
        /// </summary>
        async Task<PresetToolWindowSettings> InitializeSettingAsync()
        {
            var presetToolWindowSetting = (await _presetToolWindowSettings.GetAllAsync()).FirstOrDefault();
            if (presetToolWindowSetting == null)
            {
                presetToolWindowSetting = new PresetToolWindowSettings
                {
                    SymbolSize = DefaultSymbolSize,
                    SymbolColor = DefaultSymbolColor,
                    InvertedMode = false,
                };

                await _presetToolWindowSettings.InsertOrReplaceAsync(presetToolWindowSetting);
            }

            return presetToolWindowSetting;
        }
    }
}
