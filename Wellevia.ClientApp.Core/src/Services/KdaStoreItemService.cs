/*
 * Coordinates how score store items are queued for offline download, have header data stored, are
 * opened in the score viewer, and are read from or saved to the local item store. The download
 * paths first resolve a link's selected store items against the store's downloadable items. They
 * then run per-item access and phone-verification checks through the access limitation service,
 * hand the batch to the item store, and map the outcome to a DataStoreResult. The show methods
 * pick or build an item, choose an operation mode and publish a ShowScoreViewMessage while a
 * loading indicator is shown. Platform call failures in the download paths are logged, shown in a
 * dialog and returned as failed results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Factory;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.PhoneVerification;
using Wellevia.ClientApp.Core.Services.PreviewScore;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Services;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Shared;
using MvvmCross.Localization;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.Core.Services
{
    public partial class KdaStoreItemService : IKdaStoreItemService
    {
        /// <summary>
        /// Session age below which EvaluateAvailabilityOfNotAccessibleMusic still returns true; the
        /// constructor sets it to one day.
        /// </summary>
        private readonly TimeSpan _minimalRequiredSessionForDownload;
        private readonly IScoreAccessLimitationService _scoreAccessLimitationService;
        private readonly IDialogService _dialogService;
        private readonly IDiskSpaceService _diskSpaceService;
        private readonly IKdaStoreItemFactory _storeItemFactory;
        private readonly IMvxLog _logger;
        private readonly IPlatformInvoke<IEditionApi> _editionApi;
        private readonly IKdaItemDataStore _kdaItemStore;
        private readonly IMvxMessenger _messenger;
        private readonly IPhoneVerifier _phoneVerifier;
        private readonly IBillingService _billingService;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IMvxNavigationService _navigationService;
        private readonly IErrorTrackingService _errorTrackingService;
        /// <summary>
        /// Used only to trigger a transmission once the user's seat limit is reached.
        /// </summary>
        private readonly IDynamicSeatsService _dynamicSeatsSerivce;


#region Constructor

        public KdaStoreItemService(IScoreAccessLimitationService scoreAccessLimitationService, IDialogService dialogService, IDiskSpaceService diskSpaceService, IKdaStoreItemFactory kdaStoreItemFactory, IMvxLog logger, IPlatformInvoke<IEditionApi> editionApi, IKdaItemDataStore kdaItemStore, IMvxMessenger messenger, IPhoneVerifier phoneVerifier, IBillingService billingService, IUserProfileManager userProfileManager, IMvxNavigationService navigationService, IErrorTrackingService errorTrackingService, IDynamicSeatsService dynamicSeatsService)
        {
            _diskSpaceService = diskSpaceService;
            _editionApi = editionApi;
            _kdaItemStore = kdaItemStore;
            _phoneVerifier = phoneVerifier;
            _billingService = billingService;
            _userProfileManager = userProfileManager;
            _navigationService = navigationService;
            _errorTrackingService = errorTrackingService;
            _dynamicSeatsSerivce = dynamicSeatsService;
            _logger = logger;
            _messenger = messenger;
            _scoreAccessLimitationService = scoreAccessLimitationService;
            _dialogService = dialogService;
            _storeItemFactory = kdaStoreItemFactory;
            _minimalRequiredSessionForDownload = TimeSpan.FromDays(1d);
        }

#endregion

        /// <summary>Stores the offline.</summary>
        /// <param name="linkModel">The link model to save offline.</param>
        public async Task<StoreOfflineResult> QueueForDownload(LinkModel linkModel)
        {
            try
            {
                // Fetched first with error dialogs on. A null result comes from a cancelled expiry
                // dialog, a failed call or a null edition, and it only skips the graphics-only
                // rebuild below; the download still goes ahead.
                var instrumentEditionModel = await GetInstrumentEditionFromEdition(linkModel.ResourceRef, true);

                // Default selection taken from the link; it is kept only when the link has no
                // StoreItems and the plugin lookup returns nothing.
                var selectedStoreItems = linkModel.GetLinkedStoreItems().ToList();

                var downloadableStoreItems = await _kdaItemStore.GetAllDownloadableItems();

                // With explicit store items on the link, the selection becomes the downloadable
                // items whose Id matches any of them, ignoring case; link ids with no downloadable
                // match are dropped.
                if (linkModel.StoreItems.Any())
                {
                    selectedStoreItems = (await _kdaItemStore.GetAllDownloadableItems())
                        .Where(
                            _ => linkModel.StoreItems.Any(
                                     p => string.Equals(
                                         p.StoreItemId,
                                         _.Id,
                                         StringComparison.OrdinalIgnoreCase))).ToList();
                }
                else
                {
                    // Without explicit items, the edition's plugin list decides. The selection
                    // becomes the downloadable items whose Id is one of the plugins' non-null
                    // StoreItemIds, samples excluded; this Contains match is case-sensitive.
                    // Example: plugin ids "a", null, "b" keep only non-sample items with Id "a" or
                    // "b".
                    var plugins = await _editionApi.Invoke(emp => emp.GetEditionStoreItemAndSamplesAsyncPlugin(linkModel.ResourceRef));

                    if (plugins != null && plugins.Any())
                    {
                        var pluginStoreItems = plugins.Where(pl => pl.StoreItemId != null).Select(pl => pl.StoreItemId).ToList();

                        selectedStoreItems = downloadableStoreItems.Where(si => pluginStoreItems.Contains(si.Id) && !si.IsSample).ToList();
                    }
                }

                // Returned before any access check or store call runs.
                if (!selectedStoreItems.Any())
                {
                    //No offline data found at all
                    return StoreOfflineResult.Failed(null);
                }

                // When any selected item is graphics-only, the selection is rebuilt from scratch,
                // not intersected. It becomes every downloadable item whose Id equals, ignoring
                // case, one of the distinct StoreItemId values on the edition's graphics.
                if (selectedStoreItems.Any(i => i.IsGraphicsOnly) && instrumentEditionModel?.Graphics != null)
                {
                    var instrumentEditionGraphics = instrumentEditionModel.Graphics.Select(_ => _["StoreItemId"]).Distinct();
                    selectedStoreItems = (from downloadableStoreItem in downloadableStoreItems
                                          from instrumentEditionGraphic in instrumentEditionGraphics
                                          where instrumentEditionGraphic.Equals(downloadableStoreItem.Id, StringComparison.OrdinalIgnoreCase)
                                          select downloadableStoreItem).ToList();
                }

                // Runs the access and phone checks for each item, then queues the whole batch as
                // one download.
                var dataStoreResult = await StoreAccessibleKdaOfflineAsync(selectedStoreItems, linkModel);

                // Only full success counts as completely downloaded. PhoneNotVerified and errors
                // leave the status at not downloaded, and the status is settled before the
                // remapping below.
                var offlineContentStatus = dataStoreResult == DataStoreResult.Success ? OfflineContentStatus.IsCompletelyDownloaded : OfflineContentStatus.IsNotDownloaded;

                // A generic store failure is re-examined item by item, so a specific limitation
                // such as a reached offline limit or a blocked customer replaces it; when none is
                // found, UnknwonError stays.
                if (dataStoreResult == DataStoreResult.UnknwonError)
                {
                    DataStoreResult? showDialogStatus = await ShowStopStoreOfflineMethodIfAny(selectedStoreItems);

                    if (showDialogStatus.HasValue)
                    {
                        dataStoreResult = showDialogStatus.Value;
                    }
                }

                // The count is that of the final selection, after any graphics-only rebuild.
                return new StoreOfflineResult(dataStoreResult, selectedStoreItems.Count(), offlineContentStatus);
            }
            catch (PlatformInvokeException ex)
            {
                // Catches platform failures from the edition calls and the store step alike; other
                // exception types reach the caller.
                return HandlePlatformError(ex);
            }
        }

        /// <summary>
        /// Checks each item's access in order and returns the first blocking limitation found,
        /// stopping there. Unrestricted items only mark that UnknwonError should be returned, and
        /// other limitation values are passed over. Null means no item matched and none was
        /// unrestricted, so the caller keeps its own result. Example: [NoLimitaton,
        /// CustomerIsBlocked] gives CustomerBlocked; [NoLimitaton] alone gives UnknwonError.
        /// </summary>
        private async Task<DataStoreResult?> ShowStopStoreOfflineMethodIfAny(IEnumerable<KdaStoreItem> kdaStoreItems)
        {
            bool showErrorDialog = false;

            DataStoreResult? dataStoreResult = null;

            foreach (var storeItem in kdaStoreItems)
            {
                var scoreAccessResult = await _scoreAccessLimitationService.HasAccessLimitationForScore(storeItem.ScoreId, storeItem.Id);

                if (scoreAccessResult.Limitation == ScoreAccessLimitation.StoreOfflineLimitReached)
                {
                    dataStoreResult = DataStoreResult.StoreOfflineLimitReached;
                    break;
                }

                if (scoreAccessResult.Limitation == ScoreAccessLimitation.NoLimitaton)
                {
                    showErrorDialog = true;
                    continue;
                }

                if (scoreAccessResult.Limitation == ScoreAccessLimitation.CustomerIsBlocked)
                {
                    dataStoreResult = DataStoreResult.CustomerBlocked;
                    break;
                }

                if (scoreAccessResult.Limitation == ScoreAccessLimitation.StoreOfflineSpecificLimitReached)
                {
                    dataStoreResult = DataStoreResult.StoreOfflineSpecificLimitReached;
                    break;
                }
            }
            if (dataStoreResult == null && showErrorDialog == true)
            {
                dataStoreResult = DataStoreResult.UnknwonError;
            }

            return dataStoreResult;
        }

        /// <summary>
        /// Header data download for a score. Meaning no content-files are downloaded, just a Header Model contructed with informatiaon without skeleton files created
        /// </summary>
        /// <param name="linkModel">The link model to save HeaderData for offline view.</param>
        public async Task<StoreOfflineResult> StoreHeaderDataAsync(LinkModel linkModel)
        {
            try
            {
                // Unlike QueueForDownload, no expiry dialog is shown, and a failed edition call
                // falls straight to the outer catch.
                var editionModel = await _editionApi.Invoke(emp => emp.GetEditionByInstrumentVersion(linkModel.ResourceRef));
                // Explicit cast, so the edition must be an InstrumentEditionModel or null; any
                // other type throws InvalidCastException, which the catch below does not handle.
                var instrumentEditionModel = (InstrumentEditionModel)editionModel;

                var selectedStoreItems = linkModel.GetLinkedStoreItems();
                // Stays empty unless the link lists store items; the link's own selection is used
                // only to test for graphics-only items.
                var kdaStoreItem = new List<KdaStoreItem>();

                if (linkModel.StoreItems.Any())
                {
                    var selectedItems = await _kdaItemStore.GetAllDownloadableItems();
                    kdaStoreItem = selectedItems.Where(_ => linkModel.StoreItems.Any(p => string.Equals(p.StoreItemId, _.Id, StringComparison.OrdinalIgnoreCase))).ToList();
                }

                DataStoreResult dataStoreResult;

                // On the graphics-only path, ids come from the graphic sources the item store
                // knows for each graphic file, not from the graphics' StoreItemId as in
                // QueueForDownload. Downloadable items matching those ids, ignoring case, are the
                // ones stored.
                if (selectedStoreItems.Any(i => i.IsGraphicsOnly))
                {
                    var graphicStoreItemIds = (await KdaStoreItemListFromGraphics(instrumentEditionModel.Graphics)).ToList();
                    var downloadableStoreItems = await _kdaItemStore.GetAllDownloadableItems();
                    var kdaStoreItemList = downloadableStoreItems.Where(si => graphicStoreItemIds.Contains(si.Id, StringComparer.OrdinalIgnoreCase)).ToList();
                    dataStoreResult = await StoreAccessibleKdaHeaderDataOfflineAsync(kdaStoreItemList, linkModel);
                }
                else
                {
                    dataStoreResult = await StoreAccessibleKdaHeaderDataOfflineAsync(kdaStoreItem, linkModel);
                }

                // UnknwonError becomes a failure carrying a ServerException. Any other result,
                // PhoneNotVerified included, is reported with the size of the link-matched list,
                // not the graphics list, and with status not downloaded because only header data
                // is stored.
                switch (dataStoreResult)
                {
                    case DataStoreResult.UnknwonError:
                        return StoreOfflineResult.Failed(ex: new ServerException("Download Events Error. Failed getting all assets"));
                    default:
                        return new StoreOfflineResult(dataStoreResult, kdaStoreItem.Count(), OfflineContentStatus.IsNotDownloaded);
                }
            }
            catch (PlatformInvokeException ex)
            {
                return HandlePlatformError(ex);
            }
        }

        public async Task<InstrumentEditionModel> GetInstrumentEditionFromEdition(string id, bool showDialogOnError)
        {
            // Null is returned when the lookup fails, when the API returns null, or when the user
            // cancels on the expiry dialog.
            InstrumentEditionModel instrumentEditionModel = null;

            try
            {
                var instrumentEdition = await _editionApi.Invoke(emp => emp.GetEditionByInstrumentVersion(id));
                instrumentEditionModel = (InstrumentEditionModel)instrumentEdition;

                // Expiry compares ValidTo, converted to local time, with the local now; a ValidTo
                // equal to now counts as expired. Choosing Continue keeps the model as if it were
                // valid.
                if (instrumentEditionModel?.ValidTo != null)
                {
                    var localValidToDate = instrumentEditionModel.ValidTo.Value.ToLocalTime();
                    var localNow = DateTime.UtcNow.ToLocalTime();

                    if (localValidToDate <= localNow)
                    {
                        var shouldContinueDownload = await _dialogService.ShowAsync(AppResource.SubscriptionInfo_Expired, AppResource.StoreOffline, AppResource.Continue, AppResource.Cancel);

                        if (shouldContinueDownload == false)
                        {
                            return null;
                        }
                    }
                }
            }
            catch (PlatformInvokeException ex)
            {
                // Without the flag the failure is swallowed. With it, the failed result that
                // HandlePlatformError builds is discarded; only its logging and dialog take effect
                // here.
                if (showDialogOnError)
                {
                    HandlePlatformError(ex);
                }
            }

            return instrumentEditionModel;
        }

        /// <summary>
        /// Gets the KdaStoreItem Model from a score link
        /// </summary>
        /// <param name="parameter">The navigatino parameter.</param>
        /// <param name="settings">The kda settings.</param>
        public async Task<KdaStoreItem> ShowScore(NavLink parameter, KdaSettings settings)
        {
            // A score link carries the score id itself. Otherwise the edition's instrument version
            // ref is used, and scoreId stays null when the edition has no instrument.
            string scoreId = null;

            if (parameter.IsScore)
            {
                scoreId = parameter.Link;
            }
            else
            {
                var editionModel = await _editionApi.Invoke(emp => emp.GetEditionByInstrumentVersion(parameter.Link));
                if (editionModel.Instrument != null)
                {
                    scoreId = editionModel.Instrument.InstrumentVersionRef;
                }
            }

            // When the access limitation service gives no accessible item, null is returned and
            // nothing is shown. Otherwise this item is the return value, not the item sent to the
            // viewer.
            var item = await _scoreAccessLimitationService.GetScoreIfAccessible(scoreId);

            if (item == null)
            {
                return null;
            }

            var kdaOptions = settings.ToConfigurationOptions();

            using (await this.ShowProgress())
            {
                // Fetched inside the loading scope for every link type; it feeds the seat check
                // and, when no stored item matches, the factory.
                var editionModel = await _editionApi.Invoke(emp => emp.GetEditionByInstrumentVersion(parameter.Link));

                // Needs editionModel.Instrument to be non-null whenever the seat limit is reached.
                HandleDynamicSeatsSessionTransmissionIfNeeded(editionModel);

                string instrumentVersionId = _kdaItemStore.CheckIfInstrumentVersionOfflineAvailable(parameter.Link);

                var storeItems = await _kdaItemStore.GetItemsAsync();

                // A stored item for the score is preferred over a fresh one built from the
                // edition.
                var kdaStoreItem = storeItems.FirstOrDefault(si => si.ScoreId == scoreId) ?? _storeItemFactory.Create(editionModel);

                // Instrument-version links keep the mode from the settings, and online links force
                // Online. Any other link type goes Offline only when the item's DownloadStatus
                // equals Downloaded.
                switch (parameter.LinkType)
                {
                    case LinkType.InstrumentVersion:
                        break;
                    case LinkType.Online:
                        kdaOptions.Mode = OperationMode.Online;
                        break;
                    default:
                        kdaOptions.Mode = kdaStoreItem.DownloadStatus == (int)DownloadStatus.Downloaded ? OperationMode.Offline : OperationMode.Online;

                        break;
                }

                // An instrument version already available offline replaces the chosen item, after
                // the mode was decided from the earlier item.
                if (!string.IsNullOrEmpty(instrumentVersionId))
                {
                    kdaStoreItem = await _kdaItemStore.GetOrCreateKdaStoreItemFromInstrumentVersionAsync(instrumentVersionId);
                }

                _messenger.Publish(new ShowScoreViewMessage(this, kdaStoreItem, kdaOptions));
            }

            return item;
        }

        public async Task<KdaStoreItem> ShowEvent(PreviewNavLink parameter, KdaSettings settings)
        {
            // Non-consumable trial links carry the score id in Link; all other preview links use
            // InstrumentRef.
            var scoreId = parameter.LinkType == LinkType.Trial_NotConsumable ? parameter.Link : parameter.InstrumentRef;

            string instrumentVersionId = _kdaItemStore.CheckIfInstrumentVersionOfflineAvailable(parameter.Link);

            var storeItems = await _kdaItemStore.GetItemsAsync();
            var kdaStoreItem = storeItems.FirstOrDefault(si => si.ScoreId == scoreId);
            var kdaOptions = settings.ToConfigurationOptions();

            using (await ShowProgress())
            {
                // Fallback when no stored item matches: the first downloadable item whose ScoreId
                // equals the score id, or whose Id is among the link's store item ids, both
                // ignoring case. The result can still be null.
                if (kdaStoreItem == null && parameter.StoreItems != null)
                {
                    var downloadableStoreItems = await _kdaItemStore.GetAllDownloadableItems();

                    var selectedStoreItem = downloadableStoreItems.FirstOrDefault(
                        _ => string.Equals(_.ScoreId, scoreId, StringComparison.InvariantCultureIgnoreCase)
                             || parameter.StoreItems
                                .Any(_i => _i.StoreItemId.Equals(_.Id, StringComparison.InvariantCultureIgnoreCase)));

                    kdaStoreItem = selectedStoreItem;
                }

                if (!string.IsNullOrEmpty(instrumentVersionId))
                {
                    kdaStoreItem = await _kdaItemStore.GetOrCreateKdaStoreItemFromInstrumentVersionAsync(instrumentVersionId);
                }

                // The item sent to the viewer is also the value returned, null included.
                _messenger.Publish(new ShowScoreViewMessage(this, kdaStoreItem, kdaOptions));
            }

            return kdaStoreItem;
        }


        /// <summary>Gets the instrument edition model for an instrumentVersion-link</summary>
        /// <param name="linkId">The navigatino parameter.</param>
        public async Task<InstrumentEditionModel> GetInstrumentEditionById(string linkId, bool isInstrumentVersion = false, bool showDialogOnError = true)
        {
            // Takes the last '/'-separated segment as the instrument id, so a plain id is taken
            // whole.
            var id = linkId.Split('/').Last();

            // Expiry dialog and error handling come from GetInstrumentEditionFromEdition;
            // showDialogOnError defaults to true.
            InstrumentEditionModel instrumentEditionModel = await GetInstrumentEditionFromEdition(id, showDialogOnError);

            return instrumentEditionModel;
        }


        /// <summary>
        /// Let the user know about accessibility stautus of content, if it needs switch on.
        /// Inform the user about the need of a new offline session and return a boolean. 
        /// If no session has been created we don`t need to inform the user, since it`s only checks for connectivety
        /// If it is the first start of an app session, we don`t need to check the connectivety since we probably do not have a session jet.
        /// </summary>
        /// <param name="navLink">The navLink</param>
        private async Task<bool> EvaluateAccessibilityOfNavLink(NavLink navLink)
        {
            // Online links return false. Instrument-version links return true when the version is
            // offline available or no edition model came back, which also follows a cancelled
            // expiry dialog.
            switch (navLink.LinkType)
            {
                case LinkType.Online:
                    return false;
                case LinkType.InstrumentVersion:
                    var instrumentEditionModel = await GetInstrumentEditionById(navLink.Link, navLink.IsInstrument);
                    return _kdaItemStore.CheckIfInstrumentVersionOfflineAvailable(navLink.Link) != null || instrumentEditionModel == null;
            }

            if (navLink.IsPreview)
            {
                // just passed TrialVersionStoreItems that are not downloaded. The original store item is not offline available.
                return true;
            }

            // check whether K, D or O is available for the scoreid
            var showErrorDialog = true;

            // For the remaining links the edition is loaded; a null edition returns false before
            // any seat or access check.
            var editionModel = await _editionApi.Invoke(emp => emp.GetEditionByInstrumentVersion(navLink.Link));

            if (editionModel == null)
            {
                return false;
            }

            HandleDynamicSeatsSessionTransmissionIfNeeded(editionModel);

            if (navLink.StoreItems != null)
            {
                // Access is checked on the link's first Score or TrialVersion store item; First
                // throws InvalidOperationException when the link has neither.
                var accessResult = await _scoreAccessLimitationService.HasAccessLimitationForScore(navLink.StoreItems.First(_ => _.Type == StoreItemType.Score || _.Type == StoreItemType.TrialVersion).StoreItemId);

                // These four limitations end with false. Three of them show a message, with both
                // offline-limit kinds sharing one; AccessLimitationReachedInOtherPartitures
                // returns false without a message.
                if (accessResult.Limitation == ScoreAccessLimitation.CustomerIsBlocked ||
                    accessResult.Limitation == ScoreAccessLimitation.StoreOfflineLimitReached ||
                    accessResult.Limitation == ScoreAccessLimitation.StoreOfflineSpecificLimitReached ||
                    accessResult.Limitation == ScoreAccessLimitation.AccessLimitationReachedInOtherPartitures)
                {
                    switch (accessResult.Limitation)
                    {
                        case ScoreAccessLimitation.CustomerIsBlocked:
                            await _scoreAccessLimitationService.ShowCustomerBlockedMessage();
                            break;
                        case ScoreAccessLimitation.StoreOfflineLimitReached:
                            await _scoreAccessLimitationService.ShowStoreOfflineLimitReachedMessage();
                            break;
                        case ScoreAccessLimitation.StoreOfflineSpecificLimitReached:
                            await _scoreAccessLimitationService.ShowStoreOfflineLimitReachedMessage();
                            break;

                        default:
                            break;
                    }

                    // tell the users that they reached the limit 
                    return false;
                }

                // MP3 links with store items and no blocking limitation return true without the
                // final check.
                if (navLink.IsMp3Type)
                {
                    return true;
                }
            }
            else if (navLink.IsMp3Type)
            {
                // MP3 links without store items reach the final check with its dialogs turned off.
                showErrorDialog = false;
            }

            return await EvaluateAvailabilityOfNotAccessibleMusic(showErrorDialog);
        }

        /// <summary>
        /// When the seat limit is reached a transmission is triggered for the score;
        /// editionModel.Instrument must not be null here.
        /// </summary>
        private void HandleDynamicSeatsSessionTransmissionIfNeeded( InstrumentEditionModel editionModel)
        {
            // Nothing happens while the seat limit is not reached, so Instrument is dereferenced
            // only in that case.
            if (_userProfileManager.IsSeatLimitReached)
            {
                // Triggering session transmission skipping since we have data to transmit, 
                // will be handled directly in websocket call
                _dynamicSeatsSerivce.TriggerTransmissionInRange(editionModel.Instrument.Id);
            }
        }

        private async Task<bool> EvaluateAvailabilityOfNotAccessibleMusic(bool showDialog)
        {
            // A stored not-accessible timestamp means content was blocked earlier. With
            // showDialog, the blocked-content dialog is shown and false returned. Otherwise true
            // needs the offline music item to be downloaded and a second read to find the
            // timestamp cleared.
            var lastLogout = await _navigationService.GetLastKdaNotAccessibleTimestamp();

            if (lastLogout.HasValue)
            {
                if (showDialog)
                {
                    await _dialogService.ShowAsync(AppResource.BlockedContent, AppResource.Offline, AppResource.Ok);
                    return false;
                }

                var syncState = await _kdaItemStore.GetKdaStoreItemByScore(ResultsLocalization.OfflineMusicStoreItem, false, false);

                if (syncState?.DownloadStatus != (int)DownloadStatus.Downloaded)
                {
                    return false;
                }

                var lastLoginOffline = await _navigationService.GetLastKdaNotAccessibleTimestamp();

                return lastLoginOffline == null;
            }

            // Without that timestamp, the last session start decides. No session, or one under a
            // day old, gives true. Example: a session started 5 hours ago gives true; one started
            // 30 hours ago gives false, after the connection dialog when showDialog is set.
            var lastLogin = await _navigationService.GetLastSessionStartStamp();

            if (lastLogin.HasValue)
            {
                if (DateTime.UtcNow - lastLogin < _minimalRequiredSessionForDownload)
                {
                    //an active session exists and is too short, so the user might still have an internet connection
                    return true;
                }
            }
            else
            {
                //no session - might be offline
                return true;
            }


            //some session exists, but no connection could be established

            if (showDialog == true)
            {
                await _dialogService.ShowAsync(AppResource.OfflineState_PleaseCheckYourConnection, AppResource.NoInternetConnection, AppResource.Ok);
            }

            return false;
        }

        private async Task<DataStoreResult> StoreAccessibleKdaOfflineAsync(IEnumerable<KdaStoreItem> kdaStoreItems, LinkModel linkModel)
        {
            // The edition's plugin entries are keyed by StoreItem; ToDictionary throws
            // ArgumentException when two entries share a key.
            var editions = await _editionApi.Invoke(emp => emp.GetEditionStoreItemAndSamplesAsyncPlugin(linkModel.ResourceRef));

            var isPlugIn = editions.ToDictionary(p => p.StoreItem);
            // Each item is marked as plugin or not, then its access is checked. Only an
            // unrestricted item that still needs phone verification acts, and the first such item
            // ends the whole call. Items with other limitations do not stop the batch here.
            foreach (var kdaStoreItem in kdaStoreItems)
            {
                if (isPlugIn.TryGetValue(kdaStoreItem.Id, out var plugIn))
                {
                    kdaStoreItem.IsPlugIn = plugIn.IsPluginStoreItem;
                }

                var scoreAccessResult = await _scoreAccessLimitationService.HasAccessLimitationForScore(kdaStoreItem.ScoreId, kdaStoreItem.Id);


                if (scoreAccessResult.Limitation == ScoreAccessLimitation.NoLimitaton)
                {
                    if (scoreAccessResult.PhoneVerificationRequired)
                    {
                        var phoneCode = await _phoneVerifier.AskForPhoneVerificationAndStartVerification();

                        // phone verification still required and phone code sent -> ask for the code
                        if (phoneCode.PhoneCodeSent)
                        {
                            var code = await _phoneVerifier.AskForPhoneNumberVerificationCode();

                            if (code != null)
                            {
                                await _phoneVerifier.VerifyPhoneNumber(code);
                            }
                        }
                        // user is no kda premium customer. show premium offer if the customer has an ios version or the address is for germany
                        else if (phoneCode.ProductPurchaseRequired && await _billingService.InitSubscriptionsInfoAsync())
                        {
                            await _billingService.ShowKitePurchaseDescription();
                        }

                        // Returned whatever the prompt's outcome, even after a verified code;
                        // nothing is queued in that call.
                        return DataStoreResult.PhoneNotVerified;
                    }
                }
            }

            // Every item goes into one user-initiated download configuration, limited ones
            // included.
            var downloadConfiguration = new KdaDownloadConfiguration(kdaStoreItems, DownloadPriority.Userinitiated);

            // Only the first item decides whether the offline-limit popup opens; First throws on
            // an empty sequence.
            var firstItemAccessResult = await _scoreAccessLimitationService.HasAccessLimitationForScore(kdaStoreItems.First().ScoreId, kdaStoreItems.First().Id);

            if (firstItemAccessResult.ShowStoreOfflineLimitPopup)
            {
                await _navigationService.Navigate<StoreOfflineLimitReachedPopupViewModel>();
            }

            // The store's boolean maps to Success or UnknwonError; QueueForDownload then looks for
            // a more specific limitation.
            var isSuccess = await _kdaItemStore.StoreForOfflineAsync(downloadConfiguration);

            return isSuccess ? DataStoreResult.Success : DataStoreResult.UnknwonError;
        }

        private async Task<DataStoreResult> StoreAccessibleKdaHeaderDataOfflineAsync(IEnumerable<KdaStoreItem> kdaStoreItems, LinkModel linkModel)
        {
            // Same plugin marking, phone check and popup as StoreAccessibleKdaOfflineAsync, but it
            // stores header data and returns the store's own DataStoreResult instead of mapping a
            // boolean.
            var editions = await _editionApi.Invoke(emp => emp.GetEditionStoreItemAndSamplesAsyncPlugin(linkModel.ResourceRef));

            var isPlugIn = editions.ToDictionary(p => p.StoreItem);
            foreach (var kdaStoreItem in kdaStoreItems)
            {
                if (isPlugIn.TryGetValue(kdaStoreItem.Id, out var plugIn))
                {
                    kdaStoreItem.IsPlugIn = plugIn.IsPluginStoreItem;
                }

                var scoreAccessResult = await _scoreAccessLimitationService.HasAccessLimitationForScore(kdaStoreItem.ScoreId, kdaStoreItem.Id);


                if (scoreAccessResult.Limitation == ScoreAccessLimitation.NoLimitaton)
                {
                    if (scoreAccessResult.PhoneVerificationRequired)
                    {
                        var phoneCode = await _phoneVerifier.AskForPhoneVerificationAndStartVerification();

                        // phone verification still required and phone code sent -> ask for the code
                        if (phoneCode.PhoneCodeSent)
                        {
                            var code = await _phoneVerifier.AskForPhoneNumberVerificationCode();

                            if (code != null)
                            {
                                await _phoneVerifier.VerifyPhoneNumber(code);
                            }
                        }
                        // user is no kda premium customer. show premium offer if the customer has an ios version or the address is for germany
                        else if (phoneCode.ProductPurchaseRequired && await _billingService.InitSubscriptionsInfoAsync())
                        {
                            await _billingService.ShowKitePurchaseDescription();
                        }

                        return DataStoreResult.PhoneNotVerified;
                    }
                }
            }

            var firstItemAccessResult = await _scoreAccessLimitationService.HasAccessLimitationForScore(kdaStoreItems.First().ScoreId, kdaStoreItems.First().Id);

            if (firstItemAccessResult.ShowStoreOfflineLimitPopup)
            {
                await _navigationService.Navigate<StoreOfflineLimitReachedPopupViewModel>();
            }

            var dataStoreResult = await _kdaItemStore.StoreHeaderDataAsync(kdaStoreItems);

            return dataStoreResult;
        }

        /// <summary>
        /// Gets the distinct store item ids referenced by a list of graphics
        /// </summary>
        /// <param name="graphics">Graphic id with store item id</param>
        private async Task<IEnumerable<string>> KdaStoreItemListFromGraphics(IEnumerable<GraphicModel> graphics)
        {
            var kdaStoreItemList = new List<string>();

            foreach (var graphic in graphics)
            {
                // Each graphic is looked up by its filename tag; a graphic whose sources come back
                // null adds nothing.
                var graphicId = graphic[DownloadableFileModel.TagFilename];

                var graphicSources = (await _kdaItemStore.GetGraphicSources(graphicId))?.ToArray();

                if (graphicSources != null)
                {
                    kdaStoreItemList.AddRange(graphicSources.Select(source => source.StoreItemId));
                }
            }

            // Duplicates are removed, so two graphics from one store item yield its id once, in
            // order of first appearance.
            return kdaStoreItemList.Distinct().ToList();
        }


        public async Task<KdaStoreItem> ShowPreviewEvent(PreviewNavLink parameter, KdaSettings settings)
        {
            KdaStoreItem kdaStoreItem;

            // Same score id rule as ShowEvent.
            var scoreId = parameter.LinkType == LinkType.Trial_NotConsumable ? parameter.Link : parameter.InstrumentRef;

            // get the preview item from the cache if available
            var cacheResult = await _navigationService.GetKdaCacheForEdition(parameter.Id, parameter.Version);

            // The cache is keyed by the link's Id and Version. A miss loads the edition by
            // EditionRef and saves the result, null included.
            if (cacheResult.HasCache)
            {
                kdaStoreItem = cacheResult.Model;
            }
            else
            {
                // else load it from the backend
                var editionModel = await _editionApi.Invoke(emp => emp.Get(parameter.EditionRef));

                // GetTrialStoreItemFromEdition needs a TrialVersion store item on the edition;
                // First throws otherwise.
                kdaStoreItem = editionModel == null ? null : await GetTrialStoreItemFromEdition(editionModel);

                await _navigationService.SaveKdaCacheForEdition(parameter.Id, parameter.Version, kdaStoreItem);
            }

            if (kdaStoreItem == null)
            {
                return null;
            }

            var storeItems = await _kdaItemStore.GetItemsAsync();

            // Items not stored offline are replaced by a matching downloadable item, if one
            // matches.
            if (!kdaStoreItem.IsOfflineAvailable && parameter.StoreItems != null)
            {
                var downloadableStoreItems = await _kdaItemStore.GetAllDownloadableItems();

                var selectedStoreItem = downloadableStoreItems.FirstOrDefault(
                    _ => string.Equals(_.ScoreId, scoreId, StringComparison.InvariantCultureIgnoreCase)
                         || parameter.StoreItems
                            .Any(_i => _i.StoreItemId.Equals(_.Id, StringComparison.InvariantCultureIgnoreCase)));

                // Without a match, the cached or loaded item is kept.
                kdaStoreItem = selectedStoreItem ?? kdaStoreItem;
            }

            // An instrument version available offline takes precedence over both the cached and
            // the downloadable item.
            var instrumentVersionId = _kdaItemStore.CheckIfInstrumentVersionOfflineAvailable(parameter.Link);

            if (!string.IsNullOrEmpty(instrumentVersionId))
            {
                kdaStoreItem = await _kdaItemStore.GetOrCreateKdaStoreItemFromInstrumentVersionAsync(instrumentVersionId);
            }

            var kdaOptions = settings.ToConfigurationOptions();

            using (await ShowProgress())
            {
                // Partial or complete offline content marks the item available and lifts the
                // limited duration, changing the item in place before it is published.
                var offlineContentStatus = await _kdaItemStore.GetOfflineContentStatus(kdaStoreItem);

                if (offlineContentStatus != OfflineContentStatus.IsNotDownloaded)
                {
                    kdaStoreItem.IsOfflineAvailable = true;
                    kdaOptions.IsLimitedDuration = false;
                }

                _messenger.Publish(
                    new ShowScoreViewMessage(this, kdaStoreItem, kdaOptions));
            }

            return kdaStoreItem;
        }


        private async Task<KdaStoreItem> GetTrialStoreItemFromEdition(EditionModel edition)
        {
            var trialVersion = edition.StoreItems.First(_ => _.Type == StoreItemType.TrialVersion);

            return await GetOrCreateStoreItemAsync(trialVersion, edition.Title, edition.Bands, edition.Genres, edition.Instruments);
        }

        private async Task<KdaStoreItem> GetOrCreateStoreItemAsync(StoreItem parent, Translations title, IEnumerable<BandModel> bands, IEnumerable<GenreModel> genres, IEnumerable<InstrumentSimpleModel> instruments)
        {
            // A stored item whose Id equals the parent's id is resolved to the first stored item
            // sharing its ScoreId, which may be itself.
            var storeItems = await _kdaItemStore.GetItemsAsync();

            var item = storeItems.FirstOrDefault(si => si.Id == parent.Id.ToString());

            if (item != null)
            {
                item = storeItems.FirstOrDefault(si => si.ScoreId == item.ScoreId) ?? item;

                return item;
            }

            // The new item is not saved here. ScoreId holds the parent's id and Id a fresh GUID,
            // so the Id lookup above does not match it.
            var storeItem = _storeItemFactory.Create(parent);

            storeItem.ScoreId = parent.Id.ToString();
            storeItem.IsScore = false;
            storeItem.Genres = genres?.ToList();
            storeItem.Bands = bands?.ToList();
            storeItem.Instruments = instruments?.ToList();
            storeItem.Id = Guid.NewGuid().ToString();
            // The title falls back to the translation key when the default translation is null or
            // empty.
            storeItem.Title = string.IsNullOrEmpty(title.DefaultTranslation) ? title.KeyForDefaultTranslation : title.DefaultTranslation;

            return storeItem;
        }

        public Task<IEnumerable<KdaStoreItem>> GetItemsAsync()
        {
            return _kdaItemStore.GetItemsAsync();
        }

        public Task<KdaStoreItem> GetItem(string itemId)
        {
            return _kdaItemStore.GetItemAsync(itemId);
        }

        /// <summary>
        /// The access limitation service decides for the link's type and id.
        /// </summary>
        public Task<bool> HasAccessToItem(NavLink navLink)
        {
            return _scoreAccessLimitationService.CanAccessScore(navLink.LinkType, navLink.Id?.ToString());
        }

        /// <summary>
        /// The stored item of the link, or a new one built for it and saved.
        /// </summary>
        public async Task<KdaStoreItem> GetOrCreate(NavLink parameter, KdaSettings settings)
        {
            // The factory decides the item id for the link type, so it runs before the lookup.
            var created = _storeItemFactory.Create(parameter, settings);
            var kdaStoreItem = await _kdaItemStore.GetItemAsync(created.Id);

            if (kdaStoreItem != null)
            {
                return kdaStoreItem;
            }

            await _kdaItemStore.AddOrUpdateItemAsync(created);
            return created;
        }

        public Task Update(KdaStoreItem item)
        {
            return _kdaItemStore.AddOrUpdateItemAsync(item);
        }

        public Task<List<KdaStoreItem>> GetRecentlyViewedItems(int count)
        {
            return _kdaItemStore.GetRecentlyViewedItems(count);
        }

        public Task<IEnumerable<KdaStoreItem>> GetLocalUploads()
        {
            return _kdaItemStore.GetLocalUploads();
        }

        /// <summary>
        /// A stored item takes the preview token, campaign and expiry of the link; a new one is
        /// built from the link and saved.
        /// </summary>
        public async Task<KdaStoreItem> GetAndUpdate(PreviewNavLink parameter, KdaSettings settings)
        {
            var fresh = _storeItemFactory.Create(parameter, settings);
            var kdaStoreItem = await _kdaItemStore.GetItemAsync(fresh.Id);

            if (kdaStoreItem == null)
            {
                kdaStoreItem = fresh;
            }
            else
            {
                // Token, campaign and expiry always take the link's values, even null; title and
                // cover change only when the link supplies them.
                kdaStoreItem.TokenId = fresh.TokenId;
                kdaStoreItem.CampaignId = fresh.CampaignId;
                kdaStoreItem.PreviewTokenExpireTime = fresh.PreviewTokenExpireTime;
                kdaStoreItem.Title = fresh.Title ?? kdaStoreItem.Title;
                kdaStoreItem.Cover = fresh.Cover ?? kdaStoreItem.Cover;
            }

            // Saved in both cases, so a new item is persisted on first use.
            await _kdaItemStore.AddOrUpdateItemAsync(kdaStoreItem);
            return kdaStoreItem;
        }

        /// <summary>
        /// The item of the link, built from its instrument and edition, keeps what the device holds
        /// of the given item of the score: its offline content, download state and when it was
        /// last viewed.
        /// </summary>
        public async Task PrepareKdaStoreItemAsync(NavLink link, KdaStoreItem kdaStoreItem)
        {
            // Built without settings. A null source item leaves the fresh item as built, and it is
            // saved either way.
            var item = _storeItemFactory.Create(link, null);

            if (kdaStoreItem != null)
            {
                item.Content = kdaStoreItem.Content;
                item.Pages = kdaStoreItem.Pages;
                item.IsDownloaded = kdaStoreItem.IsDownloaded;
                item.DownloadStatus = kdaStoreItem.DownloadStatus;
                item.IsOfflineAvailable = kdaStoreItem.IsOfflineAvailable;
                item.QueuedAt = kdaStoreItem.QueuedAt;
                item.LastViewed = kdaStoreItem.LastViewed;
                item.IsOpened = kdaStoreItem.IsOpened;
            }

            await _kdaItemStore.AddOrUpdateItemAsync(item);
        }

        /// <summary>
        /// A placeholder of the score: its title and artist only, no content, nothing the user
        /// may keep on the device. An item stored for the score stays as it is.
        /// </summary>
        public async Task PrepareFakeStoreItemAsync(string id, string title, string artistName)
        {
            if (await _kdaItemStore.GetItemAsync(id) != null)
            {
                return;
            }

            // Only id, title, artist, instrument resource type and timestamps are set; every other
            // field keeps its default.
            await _kdaItemStore.AddOrUpdateItemAsync(new KdaStoreItem
            {
                Id = id,
                Title = title,
                Artist = artistName,
                ResourceType = (int)LinkType.Instrument,
                CreatedAt = DateTime.UtcNow,
                UpdatedAt = DateTime.UtcNow
            });
        }

        /// <summary>
        /// Shows what went wrong and returns it as a failed result.
        /// </summary>
        private StoreOfflineResult HandlePlatformError(PlatformInvokeException ex)
        {
            _logger.Error(ex, "Storing offline failed");
            // The dialog task is not awaited, so the failed result returns while the dialog may
            // still be showing.
            _ = ex.ShowDialogAsync(_dialogService, AppResource.SomethingWentWrong);
            return StoreOfflineResult.Failed(ex);
        }

        /// <summary>
        /// Shows the spinner until the returned scope is disposed.
        /// </summary>
        private Task<IDisposable> ShowProgress()
        {
            return _dialogService.ShowLoadingIndicator();
        }
    }
}
