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
            _logger = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<OpenShareService>();
        }

        #endregion

        #region Navigation methods

        /// <summary>
        /// Opens a shared annotation in the viewer. The shared layer is first downloaded into the
        /// local annotation of the score. Returns false when access is denied, the download fails
        /// or the score cannot be resolved.
        /// </summary>
        public async Task<bool> OpenAnnotation(AnnotationShareInfo annotationShare)
        {
            // Uploads are the users' own files; a score of the catalogue needs access first.
            if (!annotationShare.IsUserUpload
                && !await _scoreAccessLimitationService.CanAccessScore(LinkType.Instrument, annotationShare.InstrumentId))
            {
                await _dialogService.ShowError(AppResource.DynamicSeats_SharedAnnotationsRestricted);
                return false;
            }

            var annotationDownloader = (AnnotationDownloader)Mvx.IoCProvider.IoCConstruct(typeof(AnnotationDownloader));
            var result = await annotationDownloader.Download(new AnnotationDownloadRequest(annotationShare.InstrumentId, annotationShare.ShareId));
            if (!result.IsSuccessful)
            {
                _logger.Warn($"The shared annotation {annotationShare.ShareId} could not be downloaded");
                return false;
            }

            annotationShare.LayerId = result.NewAnnotationLayerId;

            NavLink navLink;
            if (annotationShare.IsUserUpload)
            {
                var userFileRef = await _uploadService.GetOrReferUserFile(annotationShare.UploadOwner, annotationShare.InstrumentId);
                if (userFileRef == null)
                {
                    return false;
                }

                navLink = new UploadNavLink(userFileRef.Id, userFileRef.Title ?? annotationShare.Title, userFileRef.CoverImage?.Url,
                    userFileRef.Artist ?? annotationShare.UploadArtist, userFileRef.Instrument ?? annotationShare.Instrumentation,
                    userFileRef.Id, result.NewAnnotationLayerId);
            }
            else
            {
                navLink = await _instrumentNavLinkFactory.CreateBy(annotationShare.InstrumentId, false, null,
                    result.NewAnnotationLayerId, LinkType.Annotation, annotationShare.ShareId);
                if (navLink == null)
                {
                    return false;
                }
            }

            return await _navigationService.Navigate<FormsScoreViewerViewModel, NavLink>(navLink);
        }

        /// <summary>
        /// Opens a shared upload in the viewer through the user's own reference to the file, which
        /// is made when the user has none yet. Returns false when no reference could be had.
        /// </summary>
        public async Task<bool> OpenUpload(UploadShareInfo uploadShare)
        {
            var userFileRef = await _uploadService.GetOrReferUserFile(uploadShare.OwnerUserRef, uploadShare.UserFileId);
            if (userFileRef == null)
            {
                _logger.Warn($"The shared upload {uploadShare.UserFileId} could not be referred");
                return false;
            }

            var navLink = new UploadNavLink(userFileRef.Id, userFileRef.Title ?? uploadShare.Title, userFileRef.CoverImage?.Url,
                userFileRef.Artist ?? uploadShare.Artist, userFileRef.Instrument ?? uploadShare.Instrumentation, userFileRef.Id, null);

            return await _navigationService.Navigate<FormsScoreViewerViewModel, NavLink>(navLink);
        }

        #endregion
    }
}
