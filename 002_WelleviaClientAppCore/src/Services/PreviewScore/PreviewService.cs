using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Constants;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Factory;
using Wellevia.ClientApp.Core.Models.StreamTokens;
using Wellevia.ClientApp.Core.Services.Multilogin;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using MvvmCross.Logging;
using Wellevia.Shared;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.Core.Models;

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
        /// Returns an ActionResult with LinkIsValid false when the link is null, has no LinkType,
        /// or has a type not handled below.
        /// </summary>
        public async Task<ActionResult> PreparePreviewAccess(PreviewNavLink link)
        {
            OpenInstrumentResult openInstrumentResult = null;

            // The instrument ref wins over the version ref when both are set; the bool tells the
            // API which kind the ref is.
            if (link is { LinkType: { Value: LinkType.InstrumentVersion or LinkType.Instrument } })
            {
                openInstrumentResult = await PrepareInstrumentAccess(
                    link.InstrumentRef ?? link.InstrumentVersionRef,
                    link.LinkType.Value == LinkType.InstrumentVersion);
            }
            else if (link is { LinkType: { Value: LinkType.Layer or LinkType.PublicInstrument or LinkType.PublicInstrumentVersion } })
            {
                openInstrumentResult = await PrepareLayerAccessAsync(
                    link.Identifier,
                    link.StartingPageIndex,
                    link.LayerId,
                    link.LinkType.Value,
                    link is WelleviaNavLink { IsPublicInstrument: true }, 
                    link.ShareId,
                    null);
            }
            else if (link is { LinkType: { Value: LinkType.InstrumentUploadAttempt } })
            {
                var settings = KdaSettingsFactory.NewKdaSettings(
                    mode: KdaMode.LocalUploadedInstrument,
                    instrumentRef: link.InstrumentRef ?? link.InstrumentVersionRef);

                // Throws when the uploaded file is missing on the device, so no result is returned
                // for a pending upload without a local file.
                await PrepareDownloadPendingInstrumentAsync(settings);

                openInstrumentResult =  new OpenInstrumentResult { LinkIsValid = true, KdaSettings = settings };
            }

            return openInstrumentResult ?? new ActionResult{LinkIsValid = false};
        }
        
        public async Task<PreviewTokenSettingsModel> PreparePreviewTokenAccess(PreviewNavLink link)
        {
            PreviewTokenSettingsModel settingsModel = null;

            if (link is WelleviaNavLink {LinkType: { Value: LinkType.PreviewToken } })
            {
                try
                {
                    settingsModel = await _previewApi.Run(async cl => await cl.PostPreviewTokenAsync(link.StreamToken));
                }
                catch(PlatformInvokeException e)
                {
                    // A server problem with a non-empty title is surfaced as a ValueException
                    // carrying that title; anything else is rethrown unchanged.
                    if (e.Problem is {Title: not null and not ""})
                    {
                        throw new ValueException(e.Problem.Title);
                    } 
                    else 
                    {
                        throw;
                    }
                }
            }

            // Null for any link that is not a WelleviaNavLink of type PreviewToken.
            return settingsModel;
        }

        private async Task<OpenInstrumentResult> PrepareInstrumentAccess(string instrumentRef, bool isInstrumentVersion)
        {
            WelleviaStreamTokenModel welleviaStream = await _previewApi.Run(async cl => await cl.PostCreateWelleviaStreamAsync(instrumentRef, isInstrumentVersion));

            // A null stream token, or one the nav link cannot be built from, yields null, which
            // the caller reports as an invalid link.
            var link = welleviaStream == null ? null : WelleviaNavLink.FromWelleviaInstrumentToken(welleviaStream);

            if (link == null)
            {
                return null;
            }

            var welleviaLink = (WelleviaNavLink)link;

            KdaSettings kdaSettings = await GetKdaSettingsForInstrumentAsync(welleviaLink, isInstrumentVersion);

            return new OpenInstrumentResult
            {
                LinkIsValid = true,
                KdaSettings = kdaSettings
            };
        }

        private async Task<OpenInstrumentResult> PrepareLayerAccessAsync(
            string linkId,
            int? startingPage,
            string layerId,
            LinkType linkType,
            bool isInstrumentVersion,
            string shareId,
            KdaSettings settings)
        {
            // Unlike PrepareInstrumentAccess, a null stream token is passed straight to
            // FromWelleviaInstrumentToken here.
            WelleviaStreamTokenModel welleviaStream = await _previewApi.Run(async cl => await cl.PostCreateWelleviaStreamAsync(linkId, isInstrumentVersion));

            var initialLink = WelleviaNavLink.FromWelleviaInstrumentToken(welleviaStream);

            if (initialLink == null)
            {
                return null;
            }

            var link = (WelleviaNavLink)initialLink;

            link.StartingPageIndex = startingPage;
            link.LayerId = layerId;          
            link.ShareId = shareId;
          
            if (isInstrumentVersion)
            {
                link.InstrumentVersionRef = linkId;
                link.LinkType = LinkType.InstrumentVersion;
            }
            else
            {
                link.InstrumentRef = linkId;
                link.LinkType = LinkType.Instrument;
            }

            // This requests a second stream token for the same ref and runs the full instrument
            // preparation; only its null check is used, and the returned settings are rebuilt
            // below from the layer data.
            OpenInstrumentResult instrumentResult = await PrepareInstrumentAccess(linkId, isInstrumentVersion);

            if (instrumentResult == null)
            {
                return null;
            }

            var kdaSettings = KdaSettingsFactory.NewKdaSettings(
                layerId ?? LayerId.WelleviaActiveScoreLayer.ToString(),
                startingPage,
                linkId);

            return new OpenInstrumentResult { LinkIsValid = true, KdaSettings = kdaSettings };
        }

        private async Task<KdaSettings> GetKdaSettingsForInstrumentAsync(WelleviaNavLink welleviaLink, bool isInstrumentVersion)
        {
            // Identifier is copied into the matching ref and LinkType is set before the factory
            // call, which receives this link.
            if (isInstrumentVersion)
            {
                welleviaLink.InstrumentVersionRef = welleviaLink.Identifier;
                welleviaLink.LinkType = LinkType.InstrumentVersion;
            }
            else
            {
                welleviaLink.InstrumentRef = welleviaLink.Identifier;
                welleviaLink.LinkType = LinkType.Instrument;
            }

            InstrumentNavLink instrumentNavLink = await _instrumentNavLinkFactory.CreateAsync(welleviaLink);

            var annotationMode = instrumentNavLink.GetUserKdaMode();

            // The full store item is prepared only when the score cannot be downloaded, or the
            // user owns, collaborates on, subscribes to, or has Plus for it; otherwise only a
            // placeholder item is made and Preview mode is used.
            if (!instrumentNavLink.Instrument.CanDownload 
                || instrumentNavLink.IsOwnerOrCollaborator 
                || instrumentNavLink.Instrument.IsSubscribed 
                || instrumentNavLink.Instrument.IsWelleviaPlus)
            {
                IEnumerable<KdaStoreItem> kdaStoreItems = await _kdaStoreItemService.GetKdaStoreItemsByInstrumentRefAsync(welleviaLink.Identifier);

                // The most recently updated local item is passed on for merging; null when there
                // are none.
                KdaStoreItem kdaStoreItem = kdaStoreItems == null ? null : kdaStoreItems.GetMostRecentUpdatedItem();
                
                try
                {
                    await OpenInstrumentWithMergeAsync(instrumentNavLink, kdaStoreItem);

                    return KdaSettingsFactory.NewKdaSettings(
                        mode: annotationMode, instrumentRef: welleviaLink.Identifier);
                }
                catch (Exception e)
                {
                    // A failed merge is logged and shown, then falls through so the score still
                    // opens in Preview mode instead of the user's mode.
                    _log.Error("ScanPreview merge::", e);
                    await _dialogService.ShowConfirmAsync(AppResources.PreviewError);
                }
            }
            else
            {
                await _kdaStoreItemService.PrepareFakeStoreItemAsync(instrumentNavLink.Instrument.Ref, welleviaLink.Title, welleviaLink.ArtistName);
            }

            return KdaSettingsFactory.NewKdaSettings(
                mode: KdaMode.Preview, instrumentRef: welleviaLink.Identifier);
        }

        private async Task OpenInstrumentWithMergeAsync(NavLink link, KdaStoreItem kdaStoreItem)
        {
            bool isScoreAvailableForUser = await _scoreAvailabilityService.IsScoreAvailableForUserAsync(link);

            // Instrument-version links and uploaded versions are prepared in full even when the
            // availability check says no.
            if (isScoreAvailableForUser
                || link is WelleviaNavLink { IsInstrumentVersionRef: true }
                || link is WelleviaNavLink { LinkType: { Value: LinkType.UploadedInstrumentVersion } })
            {
                await _kdaStoreItemService.PrepareKdaStoreItemAsync(link, kdaStoreItem);
            }
            else
            {
                await _kdaStoreItemService.PrepareFakeStoreItemAsync(link.Identifier, link.Title, link.ArtistName);
            }
        }
        
        private async Task PrepareDownloadPendingInstrumentAsync(KdaSettings settings)
        {
            UserProfileSettingModel settingsModel = await _userSettingsService.GetSettingAsync();

            // The queued entry may be absent; only an existing entry is reset below.
            settingsModel.DownloadQueue.TryGetValue(settings.PendingInstrumentVersionGuid, out var queuedFile);

            ScoreViewer.Shared.Models.KdaStoreItem item = await _kdaStoreItemService.GetKdaStoreItemByInstrumentRefAsync(settings.Ref);

            if (!FileExtensions.FileExists(item.GetDownloadPath()))
            {
                throw new Exception("Instrument file not found on the device");
            }

            // The flag is changed only after the file check, so a failed check leaves the queue
            // entry as it was.
            if (queuedFile is not null)
            {
                queuedFile.IsUploaded = false;
            }
            
            settings.PendingInstrumentVersionPath = item.GetDownloadPath();
        }
    }
}
