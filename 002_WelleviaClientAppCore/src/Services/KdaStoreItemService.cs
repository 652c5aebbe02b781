using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Factory;
using Wellevia.ClientApp.Core.Infrastructure;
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
            // Downloads are only offered when the last session is at least this old; a session
            // younger than one day is treated as possibly still online.
            _minimalRequiredSessionForDownload = TimeSpan.FromDays(1d);
        }

#endregion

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

        /// <summary>Queues the linked score for the background download.</summary>
        /// <param name="linkModel">The link model to save offline.</param>
        public async Task<StoreOfflineResult> QueueForDownload(LinkModel linkModel)
        {
            if (!await _scoreAccessLimitationService.CanAccessScore(linkModel))
            {
                return new StoreOfflineResult(StoreResult.NeedsFullSubscription);
            }

            if (!_diskSpaceService.IsEnoughDiskSpace())
            {
                _logger.Warn($"Not enough disk space to store {linkModel.ResourceRef} offline");
                return new StoreOfflineResult(StoreResult.Error);
            }

            // A stored item is found by the link's id; otherwise it is built from the instrument
            // edition, whose item id is the instrument version.
            var kdaStoreItem = await _kdaItemStore.GetItemAsync(linkModel.ResourceRef);
            if (kdaStoreItem == null)
            {
                var instrumentEditionModel = await GetInstrumentEditionById(linkModel.ResourceRef);
                if (instrumentEditionModel?.Instrument == null)
                {
                    return new StoreOfflineResult(StoreResult.InvalidItem);
                }

                var created = _storeItemFactory.Create(instrumentEditionModel);
                kdaStoreItem = await _kdaItemStore.GetItemAsync(created.Id) ?? created;
                kdaStoreItem.ResourceType = (int)linkModel.LinkType;
            }

            if (kdaStoreItem.IsOfflineAvailable && kdaStoreItem.DownloadStatus == (int)DownloadStatus.Downloaded)
            {
                return new StoreOfflineResult(StoreResult.AlreadyStored);
            }

            kdaStoreItem.StoreOffline();
            kdaStoreItem.DownloadStatus = (int)DownloadStatus.Pending;
            kdaStoreItem.DownloadError = null;
            kdaStoreItem.QueuedAt = DateTime.UtcNow;
            await _kdaItemStore.AddOrUpdateItemAsync(kdaStoreItem);

            _logger.Info($"Queued {kdaStoreItem.Id} for offline download");
            return new StoreOfflineResult(StoreResult.Success);
        }

        /// <summary>
        /// Gets the KdaStoreItem Model from a score link
        /// </summary>
        /// <param name="parameter">The navigatino parameter.</param>
        /// <param name="settings">The kda settings.</param>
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

        /// <summary>
        /// Returns null when the call fails; errors show a dialog only if requested.
        /// </summary>
        public async Task<InstrumentEditionModel> GetInstrumentEditionById(string linkId, bool isInstrumentVersion = false, bool showDialogOnError = true)
        {
            InstrumentEditionModel instrumentEditionModel = null;

            try
            {
                instrumentEditionModel = isInstrumentVersion
                    ? await _editionApi.Invoke(emp => emp.GetEditionByInstrumentVersion(linkId))
                    : await _editionApi.Invoke(emp => emp.GetEditionByInstrument(linkId));
            }
            catch (PlatformInvokeException ex)
            {
                _logger.Error(ex, $"Instrument edition {linkId} could not be loaded");
                if (showDialogOnError)
                {
                    await ex.ShowDialogAsync(_dialogService, Resources.AppResource.SomethingWentWrong);
                }
            }

            return instrumentEditionModel;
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
                kdaStoreItem.TokenId = fresh.TokenId;
                kdaStoreItem.CampaignId = fresh.CampaignId;
                kdaStoreItem.PreviewTokenExpireTime = fresh.PreviewTokenExpireTime;
                kdaStoreItem.Title = fresh.Title ?? kdaStoreItem.Title;
                kdaStoreItem.Cover = fresh.Cover ?? kdaStoreItem.Cover;
            }

            await _kdaItemStore.AddOrUpdateItemAsync(kdaStoreItem);
            return kdaStoreItem;
        }
    }
}
