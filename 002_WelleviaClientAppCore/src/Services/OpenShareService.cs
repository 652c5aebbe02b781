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
using Wellevia.ClientApp.Core.Localization;
using Wellevia.ClientApp.Core.Localization.Languages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.DynamicSeats;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.PhoneVerification;
using Wellevia.ClientApp.Core.Services.PreviewScore;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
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
            IUserProfileManager userProfileManager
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
        }

        #endregion

        #region Navigation methods

       
        /// <summary>
        /// Opens a shared annotation in the viewer. Returns false when access is denied in preview
        /// mode, no instrument can be resolved, or the download fails; returns true once the viewer
        /// or instrument step has been reached.
        /// </summary>
        public async Task<bool> GoToAnnotationShareAsync(AnnotationShareInfo annotationShare)
        {
            var scoreViewerModeManager = ScoreViewerModeManager.GetInstance();
            // The access check only runs in preview mode; in other modes the share opens without
            // it.
            if (scoreViewerModeManager.Mode == ScoreViewerMode.Preview)
            {
                if (!await _scoreAccessLimitationService.CanAccessScoreAsync(annotationShare.ScoreId))
                {
                    // The alert depends on whether the phone number has been verified, so the user
                    // sees the matching next step.
                    var verificationResult = await _phoneVerifier.GetPhoneVerificationStatus();
                    if (verificationResult.IsSuccessPhoneStatus())
                    {
                        await _dialogService.ShowAlert(null, AppStrings.Msg_AnnotationsNoAccess_VerifiedUser);
                    }
                    else
                    {
                        await _dialogService.ShowAlert(null, AppStrings.Msg_AnnotationsNoAccess_UnVerifiedUser);

                    }
                    return false;
                }
            }
            
            // IsDownloaded is set to true before the download check runs. That check reads the
            // datastore, not this flag.
            var settings = new KdaSettings
            {
                ScoreId = annotationShare.ScoreId,
                IsDownloaded = true
            };

            var instrumentId = annotationShare.InstrumentId;

            // Fills InstrumentId, UserContentId and EditionId on settings. A null or empty
            // instrumentId falls back to the score's default instrument.
            var instrumentSelected = await GetInstrumentSelected(settings, instrumentId);


            if (!instrumentSelected)
                return false;

            // Uses the EditionId resolved just above, so the lookup has to run after
            // GetInstrumentSelected.
            var downloaded = await _kdaItemDatastore.IsDownloadedAsync(settings.ScoreId, settings.StoreItemType, settings.EditionId);
            if (!downloaded)
            {
                // Progress state is static, so it is reset before the download screen is shown;
                // otherwise state from an earlier download would carry over.
                ProgressDownloadViewModel.InitDefaults();

                var viewmodelType = ProgressDownloadViewModel.GetViewModelTypeFromStoreItemType(settings.StoreItemType);
                var navLink = ProgressDownloadViewModel.CreateNavLink(viewmodelType, settings.EditionId, settings.ScoreId, settings.IsFromUpload, true);

                // The progress screen is pushed before the download starts so that the failure
                // states set below have a screen to appear on.
                await _navigationService.Navigate(navLink.ViewModelType, navLink);
                //Download score
                var request = new AnnotationDownloadRequest(navLink.ScoreId, settings.EditionId, instrumentId, showErrorOnFailure: false);
                var result = await AnnotationDownloader.Download(request);
                if (result.ResultType != AnnotationDownloadResult.DownloadResult.Success)
                {
                    if (result.ResultType == AnnotationDownloadResult.DownloadResult.NetworkError)
                        ProgressDownloadViewModel.DownloadFailedState();
                    else if (result.ResultType == AnnotationDownloadResult.DownloadResult.DiskFullError)
                        ProgressDownloadViewModel.DiskFullErroState();
                    else if (result.ResultType == AnnotationDownloadResult.DownloadResult.AuthenticationError)
                        _navigationService.ForceLogoutForExpiredSession();
                    else
                        await _dialogService.ShowAlert(null, AppStrings.Msg_DownloadFailedText);
                    return false;

                }
                else
                {
                    //score was downloaded before this step is done
                    if (viewmodelType == typeof(InstrumentDetailsViewModel))
                    {
                        //let viewer open right away
                        await GotoInstrumentUpdateStepAsync(settings);
                        // Returns straight away and skips the short delay at the end.
                        return true;
                    }
                }

            }
            else
            {
                var navLink = new InstrumentNavLink()
                {
                    EditionId = settings.EditionId,
                    InstrumentId = settings.InstrumentId,
                    ScoreId = settings.ScoreId,
                    PresentFirstPage = !settings.FromHome
                };

                await _navigationService.Navigate<ViewerKdbViewModel, InstrumentNavLink>(navLink);
            }
            // About three frames at 60 fps: 1000 / 60 = 16 in integer math, times 3 gives 48 ms.
            var delay = 1000 / 60 * 3;
            await Task.Delay(delay);
            return true;

        }


        /// <summary>
        /// Calls the GetInstrumentSelected overload that takes no arguments.
        /// </summary>
        public async Task<bool> SetAnnotationModeAsync()
        {
            return await GetInstrumentSelected();
        }

        private void TrackAnalyticsForVm(Type viewmodelType, NavLink navLink)
        {
        }

        /// <summary>
        /// Handles the upload flow: checks the user may upload, downloads if needed, takes a device
        /// seat and opens the upload screen. Returns false at the first step that fails.
        /// </summary>
        public async Task<bool> GotoUploadFileStepAsync(KdaSettings settings)
        {
            //user is already authenticated so get copy of user profile
            var passport = _userProfileManager.CreateProfileMetadataUserPassport();
            var userId = passport.UserId;

            var result = await _uploadService.VerifyCanUpload(userId);
            // Only a missing phone verification stops the flow here; any other verification status
            // carries on.
            if (result.Status == UploadVerificationStatus.UserHasNotVerifiedPhoneIdentity)
            {
                await _dialogService.ShowAlert(null, AppStrings.Msg_UploadRequiredPhoneVerification_Android);
                return false;
            }

            //download if user need now or in nearest future
            var file = await _uploadService.GetPendingVerificationFile(userId);

            // When no file is pending verification, only the annotation download runs and the
            // upload screens are skipped.
            if (file == null)
            {
                var request = new AnnotationDownloadRequest(settings.ScoreId, settings.EditionId, settings.InstrumentId);
                var downloadResult = await AnnotationDownloader.Download(request);
                if (downloadResult.ResultType != AnnotationDownloadResult.DownloadResult.Success)
                {
                    // This checks the earlier verification status, not the download result. The
                    // failed state is shown only when that status is MaxNumberOfUploadsExceeded.
                    if (result.Status == UploadVerificationStatus.MaxNumberOfUploadsExceeded)
                        ProgressDownloadViewModel.DownloadFailedState();
                    return false;
                }
                return true;
            }

            var uploadReferenceId = file.ReferenceId;

            //request file upload state
            var uploadFileInfo = await _uploadService.RequestUploadFileState(userId, uploadReferenceId);
            if (uploadFileInfo.IsNull())
            {
                return false;
            }
            //add reference to the file
            var referenceResult = await _uploadService.AddNewUploadReference(uploadFileInfo.UploadId);
            if (referenceResult.IsNull())
            {
                return false;
            }

            //download if user need now or in nearest future
            if (!referenceResult.IsDownloaded)
            {
                var uid = await _kdaItemDatastore.GetUserContentId(file.ScoreId, file.InstrumentId);
                var downloaded = await _kdaItemDatastore.IsDownloadedAsync(uid);
                if (!downloaded)
                {
                    var request = new AnnotationDownloadRequest(settings.ScoreId, settings.EditionId, settings.InstrumentId, false);
                    var downloadResult = await AnnotationDownloader.Download(request);
                    if (downloadResult.ResultType != AnnotationDownloadResult.DownloadResult.Success)
                    {
                        // The failed state is shown only for the max-uploads error code; other
                        // failures return without any UI.
                        if (referenceResult.ErrorCode == UploadReferenceResult.ErrorCode.MaxNumberOfUploadsExceeded)
                            ProgressDownloadViewModel.DownloadFailedState();
                        return false;
                    }
                }
            }

            //go to standard download screen
            ProgressDownloadViewModel.InitDefaults();

            var viewmodelType = typeof(UploadDownloadViewModel);
            var navLink = new UploadNavLink
            {
                ViewModelType = viewmodelType,
                EditionId = settings.EditionId,
                ScoreId = settings.ScoreId,
                IsDownloaded = false,
                IsFromUpload = true,
                ShowNextStepInFlow = false,
                UploadId = uploadFileInfo.UploadId
            };

            // Shows the upload download screen before the download so that progress and failure
            // states have a screen to appear on.
            await _navigationService.Navigate(navLink.ViewModelType, navLink);

            //start download
            var request2 = new AnnotationDownloadRequest(settings.ScoreId, settings.EditionId, settings.InstrumentId, false);
            var result2 = await AnnotationDownloader.Download(request2);
            if (result2.ResultType != AnnotationDownloadResult.DownloadResult.Success)
            {
                //passport expired
                if (result2.ResultType == AnnotationDownloadResult.DownloadResult.AuthenticationError)
                {
                    _navigationService.ForceLogoutForExpiredSession();
                    return false;
                }

                ProgressDownloadViewModel.DownloadFailedState();
                return false;
            }

            // From here on, the edition comes from the uploaded file info and replaces the one in
            // settings.
            settings.EditionId = uploadFileInfo.EditionId;

            var score = await requestScoreAsync(settings.ScoreId);
            Guard.AssertIsNotNull(score, nameof(score));

            var eidition = await requestEditionAsync(settings.EditionId);
            Guard.AssertIsNotNull(eidition, nameof(eidition));

            // The score is filled in from the edition: its instrument list, the selected
            // instrument, the edition id and the publisher. The seat and nav-link steps below read
            // these fields.
            score.Instruments = eidition.Instruments.ToArray();
            // This can be null if the edition has no instrument with this id; score.Instrument is
            // read again further down.
            score.Instrument = eidition.Instruments.FirstOrDefault(i => i.Id == settings.InstrumentId);
            score.EditionId = eidition.Id;
            score.EditionPublisher = eidition.Publisher;

            var result3 = await _uploadService.RequestUploadReference(uploadFileInfo.UploadId, score.Id, score.EditionId);
            if (result3.Result != null)
            {
                result3.Result.Score = score;
                result3.Result.Instrument = score.Instrument;

                // A null result means the seat was refused or could not be added. The alert has
                // already been shown inside GetSeatsUsed.
                var usedSeats = await GetSeatsUsed(result3);
                if (usedSeats == null)
                {
                    return false;
                }

                ProgressDownloadViewModel.UpdateUploadRefInfo(result3.Result, uploadFileInfo.UploadedBy);

                var uploadNavLink = new UploadNavLink
                {
                    AnnotatorUsageInfo = await GetSeatUsageInfo(result3),
                    InstrumentId = score.Instrument.Id,
                    EditionId = score.EditionId,
                    ScoreId = score.Id,
                    IsDownloaded = false,
                    IsFromUpload = true,
                    IsFromQrCodeScan = false,  // From Download now
                    ShowNextStepInFlow = false,
                    UploadId = uploadFileInfo.UploadId,
                    ScoreName = score.Name,
                    ComposerName = score.Composer?.ToReadableString(),
                    Instrument = score.Instrument,
                    InstrumentFormat = score.Instrument.Format,
                    InstrumentName = score.Instrument.Name,
                    ArtworkUrl = score.ArtworkUrl
                };

                // The instrument details step is needed only when the score has more than one
                // instrument.
                uploadNavLink.InstrumentDetailsVisible = score.Instruments.Count() > 1; //needs InstrumentDetailsVisible step
                uploadNavLink.UploadId = uploadFileInfo.UploadId;

                await _navigationService.Navigate<UploadFileViewModel, UploadNavLink>(uploadNavLink);
            }

            return true;
        }

        /// <summary>
        /// Opens an upload shared by QR code. Only the user who uploaded it may open it, so a
        /// different or missing passport returns false.
        /// </summary>
        public async Task<bool> GotoDownloadAndUploadAsync(UploadShareInfo uploadShare)
        {
            var userPassport = _userProfileManager.CreateProfileMetadataUserPassport();
            var userId = userPassport?.UserId;

            // verify passport changed
            if (userPassport is null || userId != uploadShare.UploadedBy)
                return false;

            var instrumentId = uploadShare.Content.InstrumentId;

            // Get Instrument Selected
            var globalUid = await _kdaItemDatastore.GetUserContentId(uploadShare.Content.ScoreId, instrumentId);

            //Get Uploaded info
            var requestUploadFileStateResult = await _uploadService.RequestUploadFileState(uploadShare.UploadedBy, uploadShare.Content.UploadId);
            if (requestUploadFileStateResult.IsNull())
                return false;


            // For the entry with DisplayOrder 0, the flow stops if the first file's verification
            // was skipped.
            if (uploadShare.Content.DisplayOrder == 0)
            {
                // FirstOrDefault assumes Files has at least one entry; if it is empty,
                // .Verification throws.
                if (requestUploadFileStateResult.Files.FirstOrDefault().Verification == FileVerificationState.Skip)
                {
                    return false;

                }

            }
            // Get Reference
            var uploadReference = await _uploadService.RequestUploadReference(requestUploadFileStateResult.UploadId, uploadShare.Content.ScoreId, uploadShare.Content.EditionId);

            if (uploadReference.Result.IsNull())
                return false;

            var fileSize = requestUploadFileStateResult.Files.FirstOrDefault().Size;

            // A size of 0 or less skips the free-space check.
            if (fileSize > 0 && fileSize > _diskSpaceService.GetDirectoryTotalFreeSpace())
            {
                await _dialogService.ShowAlert(null, AppStrings.Title_NotEnoughSpace, AppStrings.Msg_NotEnoughSpaceForDownload);
                return false;
            }



            // The score and edition ids come from the file's UserContentId, not from the share
            // content.
            var uid = requestUploadFileStateResult.Files.FirstOrDefault().UserContentId;


            uploadReference.Result.Instrument = new WelleviaFileBlobStorageReference()
            {
                Id = instrumentId
            };
            var editionModel = await requestEditionAsync(uid.EditionId);
            var scoreModel = await requestScoreAsync(uid.ScoreId);
            // If the edition is not found, the score keeps its own instrument list.
            if (!editionModel.IsNull())
            {
                scoreModel.Instruments = new InstrumentModel[] { editionModel.Instruments.Where(q => q.Id == instrumentId).FirstOrDefault() };
            }

            uploadReference.Result.Score = scoreModel;
            uploadReference.Result.Instrument.Id = instrumentId;
            ProgressDownloadViewModel.UpdateUploadRefInfo(uploadReference.Result, uploadShare.UploadedBy);


            //Redirect to download 

            ProgressDownloadViewModel.InitDefaults();

            var viewmodelType = typeof(UploadDownloadViewModel);
            var navLink = new UploadNavLink
            {
                ViewModelType = viewmodelType,
                EditionId = uid.EditionId,
                ScoreId = uid.ScoreId,
                IsDownloaded = false,
                IsFromUpload = true,
                ShowNextStepInFlow = false,
                UploadId = uploadShare.Content.UploadId
            };

            await _navigationService.Navigate(navLink.ViewModelType, navLink);

            //start download
            var request2 = new AnnotationDownloadRequest(uid.ScoreId, uid.EditionId, instrumentId, false);
            var result2 = await AnnotationDownloader.Download(request2);
            if (result2.ResultType != AnnotationDownloadResult.DownloadResult.Success)
            {
                //passport expired
                if (result2.ResultType == AnnotationDownloadResult.DownloadResult.AuthenticationError)
                {
                    // Unlike GotoUploadFileStepAsync, an expired session here returns without
                    // forcing a logout.
                    return false;
                }

                ProgressDownloadViewModel.DownloadFailedState();
                return false;
            }


            var score = await requestScoreAsync(uid.ScoreId);
            Guard.AssertIsNotNull(score, nameof(score));

            var eidition = await requestEditionAsync(uid.EditionId);
            Guard.AssertIsNotNull(eidition, nameof(eidition));

            score.Instruments = eidition.Instruments.ToArray();
            score.Instrument = eidition.Instruments.FirstOrDefault(i => i.Id == instrumentId);
            score.EditionId = eidition.Id;
            score.EditionPublisher = eidition.Publisher;

            var result3 = await _uploadService.RequestUploadReference(uploadShare.Content.UploadId, score.Id, score.EditionId);
            if (result3.Result != null)
            {
                result3.Result.Score = score;
                result3.Result.Instrument = score.Instrument;

                var usedSeats = await GetSeatsUsed(result3);
                if (usedSeats == null)
                {
                    return false;
                }

                // Progress info is updated with the content's UserId, while the earlier update
                // used UploadedBy.
                ProgressDownloadViewModel.UpdateUploadRefInfo(result3.Result, uploadShare.Content.UserId);

                var uploadNavLink = new UploadNavLink
                {
                    TrackingScreenName = ViewModels.Constants.Screens.UploadDownloadOrUploadAnnotation,
                    AnnotatorUsageInfo = await GetSeatUsageInfo(result3),
                    InstrumentId = score.Instrument.Id,
                    EditionId = score.EditionId, // not editionid of the annotation uploaded
                    ScoreId = score.Id,
                    IsDownloaded = false,
                    IsFromUpload = true,
                    IsFromQrCodeScan = true, // From QrCodeScan
                    ShowNextStepInFlow = false,
                    UploadId = uploadShare.Content.UploadId,
                    ScoreName = score.Name,
                    ComposerName = score.Composer?.ToReadableString(),
                    Instrument = score.Instrument,
                    InstrumentFormat = score.Instrument.Format,
                    InstrumentName = score.Instrument.Name,
                    ArtworkUrl = score.ArtworkUrl
                };

                uploadNavLink.InstrumentDetailsVisible = score.Instruments.Count() > 1; //needs InstrumentDetailsVisible step
                uploadNavLink.UploadId = uploadShare.Content.UploadId;

                await _navigationService.Navigate<UploadFileViewModel, UploadNavLink>(uploadNavLink);
            }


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
            var msg = AppStrings.Msg_DownloadRequired_SingleInstrumentPromt;

            var actions = new OpenDialogAction[] {
                    new OpenDialogAction(){ Text= AppStrings.Btn_DownloadNow, ActionType = OpenDialogActionType.OK},
                    new OpenDialogAction(){ Text= AppStrings.Btn_Cancel, ActionType = OpenDialogActionType.Cancel},
                };
            
            var result = await _dialogService.ShowDialogWithResult(null, msg, actions);

            return result;
        }


        /// <summary>
        /// Resolves the instrument into settings. Returns false only when there is neither an
        /// explicit instrument nor a default one; a missing UserContentId still returns true.
        /// </summary>
        private async Task<bool> GetInstrumentSelected(KdaSettings settings, string instrumentId = null)
        {
            if (string.IsNullOrEmpty(instrumentId))
                instrumentId = await _kdaItemDatastore.GetDefaultInstrumentIdAsync(settings.ScoreId);
            if (string.IsNullOrEmpty(instrumentId))
                return false;

            settings.InstrumentId = instrumentId;
            var uid = await _kdaItemDatastore.GetUserContentId(settings.ScoreId, instrumentId);
            // When no user content exists yet, UserContentId and EditionId on settings are left as
            // they were.
            if (uid != null)
            {
                settings.UserContentId = uid.Identifier;
                settings.EditionId = uid.EditionId;
            }

            return true;
        }

        private async Task<InstrumentEditionModel> requestEditionAsync(string id)
        {
            return await _editonService.RequestEditionAsync(id);
        }

        private async Task<IKdaItemMetadata> requestScoreAsync(string id)
        {
            return await _editonService.RequestScore(id);
        }

        /// <summary>
        /// Takes a device seat for the reference. Returns null on a missing edition, an exception
        /// or an exceeded download limit; otherwise returns the model it sent.
        /// </summary>
        private async Task<AddSeatOccupationModel> GetSeatsUsed(UploadReferenceResult result3)
        {
            var userPassport = _userProfileManager.CreateProfileMetadataUserPassport();

            var seatInfo = new AddSeatOccupationModel()
            {
                UploadFileInfo = result3,
                Score = result3.Score,
                Instrument = result3.Instrument,
                DeviceId = userPassport.DeviceId,
                IsUploaded = false
            };

            // Score can be null, and then a null edition id is requested. A null edition gives a
            // silent null with no alert.
            var eidition = await _editonService.RequestEditionAsync(seatInfo.Score?.EditionId);


            if (eidition != null)
            {
                SeatOccupationResult result;
                try
                {
                    result = await _dynamicSeatsSerivce.AddSeatAsync(seatInfo);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                    await _dialogService.ShowAlert(null, AppStrings.Msg_UploadFailed_Message);
                    return null;
                }

                // The download limit needs the device list, so the alert points the user there.
                if (result.ResultType == SeatOccupationResult.Result.DownloadLimitExceeded)
                {
                    await _dialogService.ShowAlert(null, AppStrings.Msg_UploadRequiredDeviceListOpenDialog);
                    return null;



                }
            }
            else
            {
                return null;
            }
            return seatInfo;
        }

        /// <summary>
        /// Static, so services are resolved from the IoC container instead of the instance fields.
        /// Returns the usage info from a fresh AddSeatAsync call, or null on any failure.
        /// </summary>
        private static async Task<AnnotatorUsageInfo> GetSeatUsageInfo(UploadReferenceResult result3)
        {
            var userPassport = Mvx.IoCProvider.Resolve<IUserProfileManager>().CreateProfileMetadataUserPassport();

            var seatInfo = new AddSeatOccupationModel()
            {
                UploadFileInfo = result3,
                Score = result3.Score,
                Instrument = result3.Instrument,
                DeviceId = userPassport.DeviceId,
                IsUploaded = false
            };

            var eidition = await Mvx.IoCProvider.Resolve<IEditionService>().RequestEditionAsync(seatInfo.Score?.EditionId);
            if (eidition != null)
            {
                SeatOccupationResult result;
                try
                {
                    result = await Mvx.IoCProvider.Resolve<IDynamicSeatsService>().AddSeatAsync(seatInfo);
                    return result.AnnotatorsUsageInfo;
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                    return null;
                }


            }
            else
            {
                return null;
            }
        }
        #endregion



    }
}
