using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Factory;
using Wellevia.ClientApp.Core.Services.Multilogin;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using MvvmCross.Logging;
using Wellevia.Shared;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;

namespace Wellevia.ClientApp.Core.Services.PreviewScore
{
    /// <summary>
    /// Turns preview, shared, layer and pending-upload links into KdaSettings the score viewer
    /// opens with, preparing the local store item each mode needs first.
    /// </summary>
    public class PreviewService : IPreviewService
    {
        private readonly IPlatformInvoke<IPreviewApi> _previewApi;
        private readonly IPlatformInvoke<ICampaignApi> _campaignApi;
        private readonly IMvxLog _log;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IKdaStoreItemService _kdaStoreItemService;
        private readonly IDialogService _dialogService;
        private readonly IInstrumentNavLinkFactory _instrumentNavLinkFactory;
        private readonly IScoreAvailabilityService _scoreAvailabilityService;
        private readonly IUserSettingsService _userSettingsService;

        public PreviewService(IPlatformInvoke<IPreviewApi> previewApi, IPlatformInvoke<ICampaignApi> campaignApi, 
            IMvxLog log, 
            IUserProfileManager userProfileManager, 
            IKdaStoreItemService kdaStoreItemService,
            IDialogService dialogService,
            IInstrumentNavLinkFactory instrumentNavLinkFactory, 
            IScoreAvailabilityService scoreAvailabilityService, 
            IUserSettingsService userSettingsService)
        {
            _previewApi = previewApi;
            _campaignApi = campaignApi;
            _log = log;
            _userProfileManager = userProfileManager;
            _kdaStoreItemService = kdaStoreItemService;
            _dialogService = dialogService;
            _instrumentNavLinkFactory = instrumentNavLinkFactory;
            _scoreAvailabilityService = scoreAvailabilityService;
            _userSettingsService = userSettingsService;
        }

        /// <summary>
        /// Prepares the local store item of a preview link, so the viewer can open its pages.
        /// Fails when the link carries no token or an error from the link parser.
        /// </summary>
        public async Task<ActionResult> SetPreviewData(PreviewNavLink link)
        {
            if (string.IsNullOrEmpty(link?.PreviewTokenId))
            {
                return new ActionResult(new List<string> { AppResource.ErrorCode_GetPages_Preview_1 });
            }

            if (link.ErrorCode != 0)
            {
                return new ActionResult(new List<string> { link.ErrorText ?? AppResource.ErrorCode_GetPages_Preview_1 });
            }

            // A token past its end time opens nothing.
            if (link.PreviewTokenExpireAt != default && link.PreviewTokenExpireAt < DateTime.UtcNow)
            {
                return new ActionResult(new List<string> { AppResource.ErrorCode_GetPages_Preview_4 });
            }

            try
            {
                var settings = new KdaSettings { Source = ScoreSourceType.Preview, IsTemporary = true };
                settings.Model = await _kdaStoreItemService.GetAndUpdate(link, settings);
                return settings.Model == null ? ActionResult.Failed : ActionResult.Succeeded;
            }
            catch (PlatformInvokeException e)
            {
                _log.ErrorException($"Preparing the preview {link.PreviewTokenId} failed", e);
                return new ActionResult(new List<string> { e.Message });
            }
        }

        /// <summary>
        /// A preview is read only: no annotations, bookmarks or offline copy, for as long as the
        /// token lasts.
        /// </summary>
        public Task<PreviewTokenSettingsModel> GetSettings(PreviewNavLink link)
        {
            PreviewTokenSettingsModel settingsModel = null;

            if (link?.PreviewTokenId != null)
            {
                settingsModel = new PreviewTokenSettingsModel
                {
                    AnnotationOff = true,
                    BookmarksOff = true,
                    StoreOfflineOff = true,
                    TutorialsAutomaticOpeningOff = true,
                    TokenDuration = link.PreviewTokenExpireAt == default
                        ? TimeSpan.Zero
                        : link.PreviewTokenExpireAt - DateTime.UtcNow,
                    WatermarkText = $"{_userProfileManager.Profile?.FirstName} {_userProfileManager.Profile?.LastName}".Trim()
                };
            }

            // Null for any link without a preview token.
            return Task.FromResult(settingsModel);
        }

        public async Task<OpenInstrumentResult> CanPreviewInstrument(KdaSettings kdaSettings, PreviewNavLink previewLink, string instrumentRef, bool isInstrumentVersion)
        {
            var previewResult = await SetPreviewData(previewLink);
            if (!previewResult.IsSuccessful)
            {
                return new OpenInstrumentResult();
            }

            var instrumentResult = await PrepareInstrumentAccess(instrumentRef ?? previewLink.InstrumentRef, isInstrumentVersion);
            if (instrumentResult.Link is InstrumentNavLink instrumentLink)
            {
                previewLink.InstrumentModel = instrumentLink.InstrumentModel;
                previewLink.EditionModel = instrumentLink.EditionModel;
            }

            kdaSettings.Source = ScoreSourceType.Preview;
            kdaSettings.IsTemporary = true;
            return new OpenInstrumentResult(previewLink);
        }

        private async Task<OpenInstrumentResult> PrepareInstrumentAccess(string instrumentRef, bool isInstrumentVersion)
        {
            if (string.IsNullOrEmpty(instrumentRef))
            {
                return new OpenInstrumentResult();
            }

            var instrumentEdition = await _kdaStoreItemService.GetInstrumentEditionById(instrumentRef, isInstrumentVersion, showDialogOnError: false);

            // No instrument, or one the nav link cannot be built from, is reported as an invalid
            // link.
            if (instrumentEdition?.Instrument == null)
            {
                return new OpenInstrumentResult();
            }

            return new OpenInstrumentResult(new InstrumentNavLink(instrumentEdition.Instrument, instrumentEdition.Edition));
        }

        /// <summary>
        /// Builds the link of an instrument, a layer or a share; it opens only when the user may
        /// access the score.
        /// </summary>
        public async Task<OpenInstrumentResult> CanOpenInstrument(
            string linkId,
            int? startingPage,
            string layerId,
            LinkType linkType,
            bool isInstrumentVersion,
            string shareId,
            KdaSettings settings)
        {
            var link = await _instrumentNavLinkFactory.CreateBy(linkId, isInstrumentVersion, startingPage, layerId, linkType, shareId);

            if (link == null || !await _kdaStoreItemService.HasAccessToItem(link))
            {
                return new OpenInstrumentResult();
            }

            if (settings != null)
            {
                settings.StartingPage = startingPage ?? 0;
                settings.LayerId = layerId;
            }

            return new OpenInstrumentResult(link);
        }

        /// <summary>
        /// Checks access, then prepares the store item the viewer opens. The score session is not a
        /// check here: the newest device to open a score takes the session, and the device that
        /// held it is told to close it.
        /// </summary>
        public async Task<bool> PerformChecksAndPrepareScore(KdaSettings settings, NavLink link = null)
        {
            link = link ?? (settings.Model == null ? null : new NavLink(settings.Model.Id, LinkType.Instrument, settings.Model.Title));
            if (link == null)
            {
                return false;
            }

            try
            {
                if (link.LinkType != LinkType.Preview && !await _kdaStoreItemService.HasAccessToItem(link))
                {
                    return false;
                }

                settings.Model = await _kdaStoreItemService.GetOrCreate(link, settings);
                return settings.Model != null;
            }
            catch (PlatformInvokeException e)
            {
                // A failed preparation is logged and shown; the score is not opened.
                _log.Error("ScanPreview merge::", e);
                await _dialogService.ShowError(e.Message);
                return false;
            }
        }

        /// <summary>
        /// The most recently updated stored item of the instrument that has not run out.
        /// </summary>
        public KdaStoreItem LookUpForValidCachedKdaItem(IEnumerable<KdaStoreItem> items, string instrumentRef)
        {
            return items?
                .Where(item => item.Id == instrumentRef
                               && !item.IsDeleted
                               && (item.ExpireTime == default || item.ExpireTime > DateTime.UtcNow))
                .OrderByDescending(item => item.UpdatedAt)
                .FirstOrDefault();
        }
    }
}
