using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.DynamicSeats;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.PhoneVerification;
using Wellevia.ClientApp.Core.Services.PreviewScore;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Factory;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.Shared;
using System.Diagnostics;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Services
{
    public partial class OpenShareService : IOpenShareService
    {
        #region fields
        private readonly IMvxLog _logger;
        private readonly IMvxNavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly IDiskSpaceService _diskSpaceService;
        private readonly IScoreAccessLimitationService _scoreAccessLimitationService;
        private readonly IKdaItemDataStore _kdaItemDatastore;
        private readonly IUploadService _uploadService;
        private readonly IEditionService _editonService;
        private readonly IPhoneVerifier _phoneVerifier;
        private readonly IDynamicSeatsService _dynamicSeatsSerivce;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IInstrumentNavLinkFactory _instrumentNavLinkFactory;

        #endregion

        #region ctor

        public OpenShareService(
            IMvxNavigationService navigationService,
            IDialogService dialogService,
            IDiskSpaceService diskSpaceService,
            IScoreAccessLimitationService scoreAccessLimitationService,
            IKdaItemDataStore kdaItemDatastore,
            IUploadService uploadService,
            IEditionService editonService,
            IPhoneVerifier phoneVerifier,
            IDynamicSeatsService dynamicSeatsSerivce,
            IUserProfileManager userProfileManager,
            IInstrumentNavLinkFactory instrumentNavLinkFactory
           )
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _diskSpaceService = diskSpaceService;
            _scoreAccessLimitationService = scoreAccessLimitationService;
            _kdaItemDatastore = kdaItemDatastore;
            _uploadService = uploadService;
            _editonService = editonService;
            _phoneVerifier = phoneVerifier;
            _dynamicSeatsSerivce = dynamicSeatsSerivce;
            _userProfileManager = userProfileManager;
            _instrumentNavLinkFactory = instrumentNavLinkFactory;
        }

        #endregion

        #region Navigation methods

       
        /// <summary>
        /// Opens a shared annotation in the viewer. Returns false when access is denied in preview
        /// mode, no instrument can be resolved, or the download fails; returns true once the viewer
        /// has been reached.
        /// </summary>
        public async Task<bool> OpenAnnotation(AnnotationShareInfo annotationShare)
        {
            // The access check only runs in preview mode, where the subscription limits the
            // scores; in other modes the share opens without it.
            if (_scoreAccessLimitationService.CheckIfSubscriptionIsLimited())
            {
                // The shared link names the annotation; the instrument it annotates is its owner.
                if (!await _scoreAccessLimitationService.CanAccessScore(new Wellevia.Platform.Contracts.Content.LinkModel { LinkType = LinkType.Annotation, ResourceRef = annotationShare.ShareId, ResourceOwnerRef = annotationShare.InstrumentId }))
                {
                    // The alert depends on whether the phone number has been verified, so the user
                    // sees the matching next step.
                    var verificationResult = await _phoneVerifier.IsVerified();
                    if (verificationResult)
                    {
                        await _dialogService.ShowError(AppResource.DynamicSeats_SharedAnnotationsRestricted);
                    }
                    else
                    {
                        await _dialogService.ShowError(AppResource.PhoneVerification_ToAccessscoreVerifyPhone);

                    }
                    return false;
                }
            }
            
            // A share opened before carries the layer it was stored under.
            var settings = new KdaSettings
            {
                LayerId = annotationShare.LayerId
            };

            var instrumentId = annotationShare.InstrumentId;

            // Fills the stored item of the instrument into settings. A null or empty instrumentId
            // falls back to the item already in settings.
            var instrumentSelected = await GetInstrumentSelected(settings, instrumentId);


            if (!instrumentSelected)
                return false;

            // The shared layer is local once it has been downloaded into the score's annotation.
            var downloaded = !string.IsNullOrEmpty(settings.LayerId);
            if (!downloaded)
            {
                // The loading popup is shown before the download starts, so the user sees the
                // download run.
                var loadingPopup = await _navigationService.NavigateToLoadingPopup(AppResource.DownloadingAnnotations);
                //Download score
                var request = new AnnotationDownloadRequest(instrumentId, annotationShare.ShareId);
                var result = await ((AnnotationDownloader)Mvx.IoCProvider.IoCConstruct(typeof(AnnotationDownloader))).Download(request);
                await _navigationService.Close(loadingPopup);
                if (!result.IsSuccessful)
                {
                    await _dialogService.ShowError(AppResource.ShareAnnotationsFailedToDownload);
                    return false;

                }
                else
                {
                    //score was downloaded before this step is done
                    annotationShare.LayerId = settings.LayerId = result.NewAnnotationLayerId;
                    //let viewer open right away
                    await GotoInstrumentUpdateStepAsync(settings, annotationShare.ShareId);
                    // Returns straight away and skips the short delay at the end.
                    return true;
                }

            }
            else
            {
                var navLink = new InstrumentNavLink(settings.Model.Id, LinkType.Annotation)
                {
                    LayerId = settings.LayerId,
                    ShareId = annotationShare.ShareId,
                    StartingPage = settings.StartingPage
                };

                await _navigationService.Navigate<FormsScoreViewerViewModel, InstrumentNavLink>(navLink);
            }
            // About three frames at 60 fps: 1000 / 60 = 16 in integer math, times 3 gives 48 ms.
            var delay = 1000 / 60 * 3;
            await Task.Delay(delay);
            return true;

        }


        /// <summary>
        /// Calls GetInstrumentSelected without settings or instrument, so nothing is selected.
        /// </summary>
        public async Task<bool> SetAnnotationModeAsync()
        {
            return await GetInstrumentSelected();
        }

        private void TrackAnalyticsForVm(Type viewmodelType, NavLink navLink)
        {
        }

        /// <summary>
        /// Opens an upload of the user's uploads. Only a signed-in user may open it, so a missing
        /// passport returns false.
        /// </summary>
        public async Task<bool> OpenUpload(UploadShareInfo uploadShare)
        {
            var userPassport = _userProfileManager.Profile;
            var userId = userPassport?.UserId;

            // verify passport changed
            if (userPassport is null || userId == null)
                return false;

            var instrumentId = uploadShare.UserFileId;

            //Get Uploaded info
            var requestUploadFileStateResult = await _uploadService.GetOrReferUserFile(uploadShare.OwnerUserRef, instrumentId);
            if (requestUploadFileStateResult == null)
                return false;


            // Get Reference
            var uploadReference = await _uploadService.Refer(new UserFileReferenceModel { UserFileId = requestUploadFileStateResult.UserFileId, OwnerUserRef = uploadShare.OwnerUserRef });

            if (uploadReference.UserFileRef == null)
                return false;

            // The free-space check asks for the default reserve.
            if (!_diskSpaceService.IsEnoughDiskSpace())
            {
                await _dialogService.ShowAsync(AppResource.ErrorCompletingDownload, AppResource.DownloadWarningTitle, AppResource.Ok);
                return false;
            }

            var score = uploadReference.UserFileRef;
            var uploadNavLink = new UploadNavLink(score.Id, score.Title ?? uploadShare.Title, score.CoverImage?.Url,
                score.Artist ?? uploadShare.Artist, score.Instrument ?? uploadShare.Instrumentation, score.Id, null);

            await _navigationService.Navigate<FormsScoreViewerViewModel, NavLink>(uploadNavLink);


            return true;
        }



        #endregion

        #region Private methods


        /// <summary>
        /// Returns the dialog result: OK means download now and Cancel declines. Null is passed
        /// through unchanged.
        /// </summary>
        private async Task<bool?> PromptDownloadIsAvailable(KdaSettings settings)
        {
            var msg = AppResource.DownloadRequired_SingleInstrumentPrompt;

            var result = await _dialogService.ShowAsync(msg, null, AppResource.DownloadNow, AppResource.Cancel);

            return result;
        }


        /// <summary>
        /// Resolves the instrument's stored item into settings. Returns false only when there is
        /// neither an explicit instrument nor an item in settings; a missing stored item still
        /// returns true.
        /// </summary>
        private async Task<bool> GetInstrumentSelected(KdaSettings settings = null, string instrumentId = null)
        {
            settings = settings ?? new KdaSettings();
            if (string.IsNullOrEmpty(instrumentId))
                instrumentId = settings.Model?.Id;
            if (string.IsNullOrEmpty(instrumentId))
                return false;

            settings.Model = settings.Model ?? new KdaStoreItem { Id = instrumentId, ResourceType = (int)LinkType.Instrument };
            var uid = await _kdaItemDatastore.GetItemAsync(instrumentId);
            // When no item is stored yet, the item in settings is left as it was.
            if (uid != null)
            {
                settings.Model = uid;
            }

            return true;
        }

        private async Task<InstrumentEditionModel> requestEditionAsync(string id)
        {
            return await _editonService.GetInstrumentEdition(id);
        }

        private async Task<KdaStoreItem> requestScoreAsync(string id)
        {
            return await _kdaItemDatastore.GetItemAsync(id);
        }

        /// <summary>
        /// Opens the viewer on the instrument of settings, at the layer downloaded for the share.
        /// </summary>
        private async Task GotoInstrumentUpdateStepAsync(KdaSettings settings, string shareId)
        {
            var navLink = await _instrumentNavLinkFactory.CreateBy(settings.Model.Id, false, null, settings.LayerId, LinkType.Annotation, shareId);
            if (navLink != null)
            {
                await _navigationService.Navigate<FormsScoreViewerViewModel, InstrumentNavLink>(navLink);
            }
        }
        #endregion



    }
}
