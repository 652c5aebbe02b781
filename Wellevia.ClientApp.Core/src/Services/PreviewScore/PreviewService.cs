/*
 * Turns navigation links into an OpenInstrumentResult whose KdaSettings tell the score viewer how
 * to open an instrument. Most paths ask the preview API for a stream token for the instrument,
 * rebuild a WelleviaNavLink from it, and then use GetKdaSettingsForInstrumentAsync to decide
 * between two outcomes. Either the user gets a real store item, prepared with a cached one, or a
 * fake one opened in Preview mode. Preview links first fetch the token's settings from the server
 * and fold them into the viewer config. Local uploads skip the server and point the settings at
 * the file already on the device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.Shared;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Settings;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.ScoreViewer.Shared;

namespace Wellevia.ClientApp.Core.Services.PreviewScore
{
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
        /// Dispatches on link type and maps the outcome to an ActionResult. The result is Succeeded
        /// only when a result exists and reports IsSuccessful; a null link, an unmatched type or a
        /// null result from a preparer gives Failed. Exceptions from the preparers, such as a
        /// missing local file, propagate instead.
        /// </summary>
        public async Task<ActionResult> SetPreviewData(PreviewNavLink link)
        {
            OpenInstrumentResult openInstrumentResult = null;

            if (link is { LinkType: LinkType.InstrumentVersion or LinkType.Instrument })
            {
                // The instrument ref wins over the version ref, and only InstrumentVersion links
                // ask for a version stream.
                openInstrumentResult = await PrepareInstrumentAccess(
                    link.InstrumentRef ?? link.InstrumentVersionRef,
                    link.LinkType == LinkType.InstrumentVersion);
            }
            else if (link is { LinkType: LinkType.Annotation or LinkType.SharedMusic })
            {
                // The link's IsPublicInstrument flag is passed as the isInstrumentVersion
                // argument, and no existing settings are passed.
                openInstrumentResult = await CanOpenInstrument(
                    link.Link,
                    link.StartingPageIndex,
                    link.LayerId,
                    link.LinkType,
                    link is WelleviaNavLink { IsPublicInstrument: true }, 
                    link.ShareId,
                    null);
            }
            else if (link is { LinkType: LinkType.LocalUploads })
            {
                var settings = KdaSettingsFactory.NewKdaSettings(
                    mode: KdaMode.LocalUploadedInstrument,
                    instrumentRef: link.InstrumentRef ?? link.InstrumentVersionRef);

                // Throws if the uploaded file is not on the device; otherwise fills the file path
                // on settings before the result is built around the original link.
                await PrepareDownloadPendingInstrumentAsync(settings);

                openInstrumentResult =  new OpenInstrumentResult(link) { KdaSettings = settings };
            }

            return openInstrumentResult?.IsSuccessful == true ? ActionResult.Succeeded : ActionResult.Failed;
        }
        
        public async Task<PreviewTokenSettingsModel> GetSettings(PreviewNavLink link)
        {
            PreviewTokenSettingsModel settingsModel = null;

            if (link is WelleviaNavLink {LinkType: LinkType.Preview })
            {
                try
                {
                    settingsModel = await _previewApi.Invoke2(async cl => await cl.PostPreviewTokenAsync(link.PreviewTokenId));
                }
                catch(PlatformInvokeException e)
                {
                    // A server problem with a non-empty title is surfaced as a ServerException
                    // carrying that title; anything else is rethrown unchanged.
                    if (e.Output is {ErrorText: not null and not ""})
                    {
                        throw new ServerException(e.Output.ErrorText);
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

        /// <summary>
        /// Returns null when the server gives no stream token or the token yields no link.
        /// GetKdaSettingsForInstrumentAsync mutates the same link object that the result wraps, so
        /// the returned link carries the ref field and LinkType it sets.
        /// </summary>
        public async Task<OpenInstrumentResult> PrepareInstrumentAccess(string instrumentRef, bool isInstrumentVersion)
        {
            WelleviaStreamTokenModel welleviaStream = await _previewApi.Invoke2(async cl => await cl.PostCreateWelleviaStreamAsync(instrumentRef, isInstrumentVersion));

            var link = welleviaStream == null ? null : WelleviaNavLink.FromWelleviaInstrumentToken(welleviaStream);

            if (link == null)
            {
                return null;
            }

            var welleviaLink = (WelleviaNavLink)link;

            KdaSettings kdaSettings = await GetKdaSettingsForInstrumentAsync(welleviaLink, isInstrumentVersion);

            return new OpenInstrumentResult(link)
            {
                KdaSettings = kdaSettings
            };
        }

        /// <summary>
        /// Builds a link from a fresh stream token and stamps page, layer, share, ref and type onto
        /// it. It then calls PrepareInstrumentAccess, which requests a second token for the same
        /// id. That call's result only decides success, because its settings are replaced by ones
        /// built from the layer, page and id given here.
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
            // Unlike PrepareInstrumentAccess, a null stream token is passed straight to
            // FromWelleviaInstrumentToken here.
            WelleviaStreamTokenModel welleviaStream = await _previewApi.Invoke2(async cl => await cl.PostCreateWelleviaStreamAsync(linkId, isInstrumentVersion));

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

            OpenInstrumentResult instrumentResult = await PrepareInstrumentAccess(linkId, isInstrumentVersion);

            if (instrumentResult == null)
            {
                return null;
            }

            // A missing layer falls back to the active score layer's name; e.g. layerId null and
            // startingPage 2 give settings for that layer at page 2 of linkId.
            var kdaSettings = KdaSettingsFactory.NewKdaSettings(
                layerId ?? LayerId.WelleviaActiveScoreLayer.ToString(),
                startingPage,
                linkId);

            return new OpenInstrumentResult(link) { KdaSettings = kdaSettings };
        }

        /// <summary>
        /// Stamps the ref field and LinkType on the link from its Link, loads the instrument's nav
        /// link through the factory, and picks the mode. The user's own annotation mode is used
        /// when the real store item was prepared; Preview is used otherwise.
        /// </summary>
        private async Task<KdaSettings> GetKdaSettingsForInstrumentAsync(WelleviaNavLink welleviaLink, bool isInstrumentVersion)
        {
            if (isInstrumentVersion)
            {
                welleviaLink.InstrumentVersionRef = welleviaLink.Link;
                welleviaLink.LinkType = LinkType.InstrumentVersion;
            }
            else
            {
                welleviaLink.InstrumentRef = welleviaLink.Link;
                welleviaLink.LinkType = LinkType.Instrument;
            }

            InstrumentNavLink instrumentNavLink = await _instrumentNavLinkFactory.CreateBy(welleviaLink.Link, isInstrumentVersion, welleviaLink.StartingPageIndex);

            var annotationMode = instrumentNavLink.GetUserKdaMode();

            // A real store item is prepared when the instrument cannot be downloaded, the user
            // owns or collaborates on it, or it is marked IsSubscribed or IsWelleviaPlus. E.g. a
            // downloadable score with none of those flags takes the fake-item branch and opens in
            // Preview mode.
            if (!instrumentNavLink.InstrumentModel.CanDownload 
                || instrumentNavLink.IsOwnerOrCollaborator 
                || instrumentNavLink.InstrumentModel.IsSubscribed 
                || instrumentNavLink.InstrumentModel.IsWelleviaPlus)
            {
                IEnumerable<KdaStoreItem> kdaStoreItems = await _kdaStoreItemService.GetItemsAsync();

                // A null item list skips the cache lookup, and a null cached item is passed on as
                // is.
                KdaStoreItem kdaStoreItem = kdaStoreItems == null ? null : LookUpForValidCachedKdaItem(kdaStoreItems, welleviaLink.Link);
                
                try
                {
                    await OpenInstrumentWithMergeAsync(instrumentNavLink, kdaStoreItem);

                    return KdaSettingsFactory.NewKdaSettings(
                        mode: annotationMode, instrumentRef: welleviaLink.Link);
                }
                catch (Exception e)
                {
                    // A merge failure is logged and shown, then falls through to Preview settings
                    // without a fake store item being prepared.
                    _log.Error("ScanPreview merge::", e);
                    await _dialogService.ShowError(AppResource.SomethingWentWrong);
                }
            }
            else
            {
                await _kdaStoreItemService.PrepareFakeStoreItemAsync(instrumentNavLink.InstrumentModel.InstrumentRef, welleviaLink.Title, welleviaLink.ArtistName);
            }

            return KdaSettingsFactory.NewKdaSettings(
                mode: KdaMode.Preview, instrumentRef: welleviaLink.Link);
        }

        /// <summary>
        /// A real item is prepared, with the cached one, in three cases: HasAccessToItem grants
        /// access, the link is a WelleviaNavLink flagged as an instrument version ref, or it is an
        /// Uploads link. Every other link gets a fake item from its link id, title and artist.
        /// </summary>
        private async Task OpenInstrumentWithMergeAsync(NavLink link, KdaStoreItem kdaStoreItem)
        {
            bool isScoreAvailableForUser = await _kdaStoreItemService.HasAccessToItem(link);

            if (isScoreAvailableForUser
                || link is WelleviaNavLink { IsInstrumentVersionRef: true }
                || link is WelleviaNavLink { LinkType: LinkType.Uploads })
            {
                await _kdaStoreItemService.PrepareKdaStoreItemAsync(link, kdaStoreItem);
            }
            else
            {
                await _kdaStoreItemService.PrepareFakeStoreItemAsync(link.Link, link.Title, link.ArtistName);
            }
        }
        
        /// <summary>
        /// Looks up the download-queue entry keyed by the pending version guid, resolves the stored
        /// item by settings.Ref and requires its file to exist. The missing-file check throws
        /// before the queue entry is touched, so a failure leaves that entry's IsUploaded as it
        /// was.
        /// </summary>
        private async Task PrepareDownloadPendingInstrumentAsync(KdaSettings settings)
        {
            UserSettingsModel settingsModel = await _userSettingsService.GetSettingAsync();

            // If the key is absent, queuedFile stays null and the flag reset below is skipped.
            settingsModel.DownloadQueue.TryGetValue(settings.PendingInstrumentVersionGuid, out var queuedFile);

            ScoreViewer.Shared.Models.KdaStoreItem item = await _kdaStoreItemService.GetItem(settings.Ref);

            if (!File.Exists(item.GetDownloadPath()))
            {
                throw new Exception("Instrument file not found on the device");
            }

            if (queuedFile is not null)
            {
                queuedFile.IsUploaded = false;
            }
            
            settings.PendingInstrumentVersionPath = item.GetDownloadPath();
        }

        /// <summary>
        /// A preview link opens its preview: the server gives the token's settings (what a preview
        /// leaves out, its watermark); a preview that names its instrument opens that instrument as
        /// the instrument's stream token allows.
        /// </summary>
        public async Task<OpenInstrumentResult> CanPreviewInstrument(KdaSettings kdaSettings, PreviewNavLink previewLink, string instrumentRef, bool isInstrumentVersion)
        {
            var settingsModel = await GetSettings(previewLink);

            if (settingsModel != null)
            {
                // Each Off flag is inverted into an enabled flag, so BookmarksOff true gives
                // bookmarks disabled. Non-preview links give null settings and leave Config as it
                // was.
                kdaSettings.Config = new ScoreConfig(!settingsModel.BookmarksOff, !settingsModel.AnnotationOff, !settingsModel.StoreOfflineOff,
                    !settingsModel.TutorialsAutomaticOpeningOff, settingsModel.WatermarkText, isPreviewMode: true);
            }

            // Without an instrument ref there is nothing to open: the result holds the preview
            // link when settings came back, and is empty otherwise.
            if (string.IsNullOrEmpty(instrumentRef))
            {
                return settingsModel == null ? new OpenInstrumentResult() : new OpenInstrumentResult(previewLink);
            }

            // A null from PrepareInstrumentAccess is replaced by an empty result, so this method
            // does not return null.
            return await PrepareInstrumentAccess(instrumentRef, isInstrumentVersion) ?? new OpenInstrumentResult();
        }

        /// <summary>
        /// The upload as a link to the score it is: its id, title and artist.
        /// </summary>
        public Task<InstrumentNavLink> PrepareInstrumentUploadAttemptAccessAsync(UploadNavLink link)
        {
            return Task.FromResult(new InstrumentNavLink(link.Link, link.LinkType) { Title = link.Title, ArtistName = link.Artist });
        }

        /// <summary>
        /// Checks access, then prepares the store item the viewer opens. The score session is not a
        /// check here: the newest device to open a score takes the session, and the device that
        /// held it is told to close it.
        /// </summary>
        public async Task<bool> PerformChecksAndPrepareScore(KdaSettings settings, NavLink link = null)
        {
            // Without a given link, one is built from the settings' model as an Instrument link
            // with its id and title; with no model either, the method returns false.
            link = link ?? (settings.Model == null ? null : new NavLink(settings.Model.Id, LinkType.Instrument, settings.Model.Title));
            if (link == null)
            {
                return false;
            }

            try
            {
                // Preview links skip the access check.
                if (link.LinkType != LinkType.Preview && !await _kdaStoreItemService.HasAccessToItem(link))
                {
                    return false;
                }

                // A part is kept under its version whichever id its link carries: the part's edition
                // model, read for the link, keys its stored item.
                if (link.LinkType == LinkType.Instrument && (link as InstrumentNavLink)?.InstrumentModel == null
                    && (await Mvx.IoCProvider.Resolve<IScorePrepareService>().LoadResourceModelAsync(new ScoreOpenInfoModel(link.LinkType, link.Link))).ResourceModel is Platform.Contracts.Music.InstrumentEditionModel part)
                {
                    link = new InstrumentNavLink(part.Instrument, part.Edition);
                }
                // The settings' model is replaced by the fetched or created store item, and
                // success means it is non-null. Exceptions other than PlatformInvokeException
                // propagate.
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
            // Keeps items of this instrument that are not deleted and either have no expiry
            // (default DateTime) or expire after the current UTC time, then the newest UpdatedAt
            // wins. E.g. of two live items updated at 10:00 and 11:00, the 11:00 one is returned.
            // A null list or no match gives null.
            return items?
                .Where(item => item.Id == instrumentRef
                               && !item.IsDeleted
                               && (item.ExpireTime == default || item.ExpireTime > DateTime.UtcNow))
                .OrderByDescending(item => item.UpdatedAt)
                .FirstOrDefault();
        }
    }
}
