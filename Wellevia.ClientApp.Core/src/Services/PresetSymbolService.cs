/*
 * Keeps a local store of common preset symbols in step with the platform, and serves symbol
 * search, favourites and tool settings. RetrivePagedResultAsync reads the stored sync record and
 * asks the preset symbols API, page by page, for items changed since that point. It saves each
 * item through PostAFontAsync, and only after the last page does it write the newest UpdatedAt it
 * saw back as the new sync point. LoadCommonPresetSymbols wraps that sync in retries, and
 * ResetCommonSymbolsSyncDate clears the sync point so the next sync starts from zero. Favourites
 * go through the user profile service, and PresetSymbolsSettingsService loads, creates with
 * defaults and saves the single tool window settings record.
 */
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
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services
{
    public class PresetSymbolService : IPresetSymbolService
    {
        private readonly IPlatformInvoke<IPresetSymbolsApi> _presetSymbolsApi;
        private readonly IPlatformInvoke<ISearchApi> _searchApi;
        private readonly IDataStore<AppSyncInfo> _appSyncInfoDataStore;
        private readonly IPresetSymbolDataStore _presetSymbolDataStore;
        private readonly IUserProfileService _userProfileService;

        /// <summary>
        /// Resolved from the MvvmCross container when the service is constructed, so a log provider
        /// must already be registered; every use goes through ?. .
        /// </summary>
        private IMvxLog _log = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<PresetSymbolService>();

        /// <summary>
        /// Id of the sync record that holds the last sync date of the common symbols.
        /// </summary>
        private const string PresetSymbolSyncId = nameof(PresetSymbolStoreItem);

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

        /// <summary>
        /// Returns the stored sync record or, when none exists yet, a new unsaved record with a
        /// default LastSync, which RetrivePagedResultAsync turns into a since value of 0 and so a
        /// full fetch.
        /// </summary>
        async Task<AppSyncInfo> GetSyncInfoAsync() =>
            await _appSyncInfoDataStore.GetItemAsync(PresetSymbolSyncId) ?? new AppSyncInfo { Id = PresetSymbolSyncId, EntityType = nameof(PresetSymbolStoreItem) };

        /// <summary>
        /// Reads the current record first so only LastSync changes while Id and EntityType are
        /// kept; the record reaches the store on its first write here.
        /// </summary>
        async Task SetUpdateSyncInfoAsync(DateTime lastSync)
        {
            var syncInfo = await GetSyncInfoAsync().ConfigureAwait(false);
            syncInfo.LastSync = lastSync;

            await _appSyncInfoDataStore.AddOrUpdateItemAsync(syncInfo).ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches the common symbols changed since the stored sync point, page by page, up to 250
        /// a page. The timeout parameter is not used here.
        /// </summary>
        public async Task RetrivePagedResultAsync(int retryTimeoutInMilliseconds)
        {
            const int SyncPageSize = 250;

            var syncInfo = await GetSyncInfoAsync();

            (int ms, int ticks) DiffInMs(DateTime dt) { var diff = DateTime.UtcNow.Subtract(dt); return ((int)diff.TotalMilliseconds, (int)diff.Ticks); }

            // Start of the elapsed times written in every log line of this sync.
            var startTime = DateTime.UtcNow;

            var pageViewModel = new PageViewModel()
            {
                PageSize = SyncPageSize,
            };
            // The stored time is treated as UTC and sent as whole Unix seconds, so sub-second
            // parts are dropped; for example a LastSync 100.7 seconds after the Unix epoch gives
            // since = 100, and a default LastSync gives 0.
            var since = syncInfo.LastSync == default(DateTime) ? 0UL : (ulong)new DateTimeOffset(DateTime.SpecifyKind(syncInfo.LastSync, DateTimeKind.Utc)).ToUnixTimeSeconds();

            // Starts at the old sync point, so when no item arrives the same point is written
            // back.
            DateTime lastSync = syncInfo.LastSync;
            try
            {
                do
                {
                    // The same since value is sent for every page; only the continuation token in
                    // pageViewModel changes between calls.
                    var pageOfSymbols = await _presetSymbolsApi.Invoke(x => x.GetFeaturedPaged(pageViewModel, since)).ConfigureAwait(false);

                    _log?.Info($"get.{DiffInMs(startTime).ms,5}ms Recv: Count = {pageOfSymbols?.Items?.Count}; LastSync {syncInfo.LastSync:o}");

                    // A null page or a null item list is treated as empty.
                    foreach (var item in pageOfSymbols?.Items ?? new List<PresetSymbolModel>())
                    {
                        // Items are saved one at a time, each store write awaited before the next.
                        await PostAFontAsync(item).ConfigureAwait(false);

                        // Keeps the newest timestamp seen; items arriving out of order cannot move
                        // the sync point backwards.
                        if (lastSync < item.UpdatedAt)
                            lastSync = item.UpdatedAt;

                        _log?.Debug($"save.{DiffInMs(startTime).ms,5}ms {item.Id} Done");
                    }

                    // A null or empty token ends the loop; a null page also ends it after that
                    // pass.
                    pageViewModel.ContinuationToken = pageOfSymbols?.ContinuationToken;
                }
                while (!string.IsNullOrEmpty(pageViewModel.ContinuationToken));
            }
            catch (PlatformInvokeException ex)
            {
                // Logs the status and content of the failed call and rethrows; the sync point is
                // not written, so a later run starts again from the old point.
                _log?.Info($"get.{DiffInMs(startTime).ms,5}ms PlatformInvokeException: {ex.StatusCode}: {ex.Content}");
                throw;
            }

            _log?.Debug($"get.{DiffInMs(startTime).ms,5}ms Finally: Saved the last updated date");

            // Written only after every item was saved.
            await SetUpdateSyncInfoAsync(lastSync);
        }

        public async Task PostAFontAsync(PresetSymbolModel item)
        {
            var storeItem = new PresetSymbolStoreItem
            {
                Id = item.Id,
                Title = item.Title,
                Description = item.Description,
                IsFeatured = item.IsFeatured,
                SvgPath = item.SvgPath,
                PresetSymbolCategoryRef = item.PresetSymbolCategoryRef,
                FeaturedDisplayOrder = item.FeaturedDisplayOrder,
                CategoryDisplayOrder = item.CategoryDisplayOrder,
                CreatedAt = item.CreatedAt,
                UpdatedAt = item.UpdatedAt,
                IsDeleted = item.IsDeleted,
            };

            await _presetSymbolDataStore.AddOrUpdateItemAsync(storeItem, true).ConfigureAwait(false);
        }

        /// <summary>
        /// A default date makes the next sync send since = 0 and fetch every common symbol again.
        /// </summary>
        public Task ResetCommonSymbolsSyncDate() => SetUpdateSyncInfoAsync(default(DateTime));

        /// <summary>
        /// A failed load is tried again after the given wait, three times at most.
        /// </summary>
        public async Task LoadCommonPresetSymbols(int retryTimeoutInMilliseconds)
        {
            const int MaxAttempts = 3;
            // Trace: attempt 1 fails and waits, attempt 2 fails and waits, attempt 3 fails and the
            // filter is false, so that exception reaches the caller; at most two waits happen.
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    await RetrivePagedResultAsync(retryTimeoutInMilliseconds);
                    return;
                }
                catch (Exception ex) when (attempt < MaxAttempts)
                {
                    _log?.Warn($"Loading the common preset symbols failed (attempt {attempt})", ex);
                    // The wait only sits between attempts; a successful attempt returns at once.
                    await Task.Delay(retryTimeoutInMilliseconds);
                }
            }
        }

        /// <summary>
        /// Each search replaces PresetSymbolsAll with its result, so that property holds the latest
        /// search only, not earlier pages.
        /// </summary>
        public async Task<PagedResultModel<PresetSymbolSearchViewModel>> SearchPresetSymbols(PageableQuery searchTerm, CancellationToken cancelationToken = default) =>
            PresetSymbolsAll = await _searchApi.Invoke(api => api.GetAllFilteredPresetSymbols(searchTerm, cancelationToken));

        public PresetToolWindowSettings SelectedPresetSymbol { get; set; }

        public bool MySymbolItemEditMode { get; set; }

        public PagedResultModel<PresetSymbolSearchViewModel> PresetSymbolsAll { get; private set; }

        public event Action<PresetToolWindowSettings> SymbolUploaded;

        public Task<IEnumerable<PresetSymbolModel>> GetFavoriteSymbols() => _userProfileService.GetFavoritePresetSymbols();

        /// <summary>
        /// True when the profile service finds a favourite entry for this id.
        /// </summary>
        public async Task<bool> IsSymbolFavourite(string id) => await _userProfileService.GetFavoritePresetSymbol(id) != null;

        public Task<bool> AddToFavourite(PresetSymbolModel item) => _userProfileService.SaveFavoritePresetSymbol(item);

        /// <summary>
        /// The favourite's entry is named after the symbol; that entry is deleted.
        /// </summary>
        public async Task<bool> RemoveFromFavourite(string id)
        {
            // The data store is resolved from the container on each call; when no matching entry
            // is found the method returns false without calling DeleteEntry.
            var entry = await Mvx.IoCProvider.Resolve<IUserProfileDataStore>().GetFirstItemAsync(e => e.Name == id && e.EntryType == Models.UserProfileEntryTypes.FavoritePresetSymbols);
            return entry != null && await _userProfileService.DeleteEntry(entry.Id);
        }

        /// <summary>
        /// Only the stored common symbols that are not deleted, in their featured order.
        /// </summary>
        public async Task<IEnumerable<PresetSymbolStoreItem>> GetCachedCommonPresetSymbols() =>
            (await _presetSymbolDataStore.GetItemsAsync()).Where(x => x.IsFeatured).OrderBy(x => x.FeaturedDisplayOrder ?? int.MaxValue).ToList();

        public Task<PresetSymbolStoreItem> GetFirstCachedCommonPresetSymbol() => _presetSymbolDataStore.GetFirstFeaturedItemAsync();

        /// <summary>
        /// Removes every occurrence of ".json", not only a trailing one, and gives null for null;
        /// for example "abc.json" gives "abc".
        /// </summary>
        public string GetIdFromPresetSymbolFileName(string id) => id?.Replace(".json", "");
    }

    /// <summary>
    /// Holds the tool window settings as one record: loading creates and stores defaults when the
    /// store is empty, and a tab change goes through a load, change and save cycle.
    /// </summary>
    public class PresetSymbolsSettingsService : IPresetSymbolsSettingsService
    {
        internal const int DefaultSymbolSize = 4;
        internal const string DefaultSymbolColor = "#000000";

        private readonly IDataStore<PresetToolWindowSettings> _presetToolWindowSettings;

        public PresetSymbolsSettingsService(IDataStore<PresetToolWindowSettings> presetToolWindowSettings)
        {
            _presetToolWindowSettings = presetToolWindowSettings;
        }

        public async Task<PresetToolWindowSettings> LoadPresetToolSettings()
        {
            // Only the first stored record is used; any others are ignored.
            var presetToolWindowSetting = (await _presetToolWindowSettings.GetItemsAsync()).FirstOrDefault();
            if (presetToolWindowSetting == null)
            {
                // The fixed Id keeps later saves pointing at this same record.
                presetToolWindowSetting = new PresetToolWindowSettings
                {
                    Id = nameof(PresetToolWindowSettings),
                    Size = DefaultSymbolSize,
                    Color = DefaultSymbolColor,
                    InvertedMode = false,
                };

                await _presetToolWindowSettings.AddOrUpdateItemAsync(presetToolWindowSetting);
            }

            return presetToolWindowSetting;
        }

        public Task<int> SavePresetToolSettings(PresetToolWindowSettings model) => _presetToolWindowSettings.AddOrUpdateItemAsync(model);

        public Models.PresetSymbolTab SelectedPresetSymbolTab
        {
            // Write-only; the setter starts the save and returns before it finishes.
            set => _ = SaveSelectedTabAsync(value);
        }

        private async Task SaveSelectedTabAsync(Models.PresetSymbolTab tab)
        {
            // Loads or creates the current record first so the other settings are kept when only
            // the tab changes.
            var settings = await LoadPresetToolSettings();
            settings.SelectedTab = (int)tab;
            await SavePresetToolSettings(settings);
        }
    }
}
