using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Profiles;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services
{
    public class AnnotationDownloader
    {
        private readonly IDialogService _dialogService;
        
        private readonly IAnnotationService _annotationService;
        
        private readonly IPlatformInvoke<IInstrumentAnnotationApi> _instrumentAnnotationPlatform;

        /// <summary>
        /// Not readonly, unlike the injected services, so it can be replaced on each download.
        /// </summary>
        private Wellevia.Platform.Contracts.Profiles.AnnotationShareInfoModel _shareInfoModel;
        
        /// <summary>
        /// Mutable for the same reason as the share info above.
        /// </summary>
        private string _shareId;
        
        private readonly IMvxLog _log;

        /// <summary>
        /// Takes its dependencies through the constructor; the log field is not among them.
        /// </summary>
        public AnnotationDownloader(
            IDialogService dialogService,
            IAnnotationService annotationService,
            IPlatformInvoke<IInstrumentAnnotationApi> instrumentAnnotationPlatform)
        {
            _dialogService = dialogService;
            _annotationService = annotationService;
            _instrumentAnnotationPlatform = instrumentAnnotationPlatform;
            _log = MvvmCross.Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<AnnotationDownloader>();
        }

        /// <summary>
        /// Adds the shared layer to the local annotation of the shared score as a new active layer,
        /// with the shared pages' elements on it. Fails when the share cannot be loaded or carries
        /// no layer.
        /// </summary>
        public async Task<AnnotationDownloadResult> Download(AnnotationDownloadRequest request)
        {
            _shareId = request.ShareId;

            try
            {
                _shareInfoModel = await _instrumentAnnotationPlatform.Invoke(api => api.GetAnnotationShareInfo(_shareId));
            }
            catch (PlatformInvokeException ex)
            {
                _log.Error(ex, $"The shared annotation {_shareId} could not be loaded");
                await ex.ShowDialogAsync(_dialogService, AppResource.ErrorCompletingDownload);
                return AnnotationDownloadResult.Failed;
            }

            if (_shareInfoModel?.Layer == null)
            {
                return AnnotationDownloadResult.Failed;
            }

            var resourceRef = _shareInfoModel.Link?.ResourceRef ?? request.InstrumentId;
            var annotation = await _annotationService.GetBy(resourceRef)
                ?? await _annotationService.CreateInstrumentAnnotation(
                    new KdaStoreItem { Id = resourceRef, ResourceType = (int)(_shareInfoModel.Link?.LinkType ?? LinkType.Instrument) },
                    addDefaultLayer: false);

            var layer = await _annotationService.AddLayer(annotation, true, true, _shareInfoModel.Layer.Name);
            // Bookmarks carry the same members on both sides, so they are copied through JSON.
            layer.Bookmarks = _shareInfoModel.Layer.Bookmarks == null
                ? new List<BookMarkDto>()
                : JsonConvert.DeserializeObject<List<BookMarkDto>>(JsonConvert.SerializeObject(_shareInfoModel.Layer.Bookmarks));
            await _annotationService.UpdateInstrumentAnnotation(annotation);

            // The new layer is the active one, so each page's shared elements (of every install's
            // row for the page) are stored on it and the elements of the other layers stay.
            foreach (var page in (_shareInfoModel.Pages ?? new List<Wellevia.Platform.Contracts.Profiles.InstrumentPageAnnotationModel>()).GroupBy(page => page.PageNumber))
            {
                await _annotationService.PersistDrawElements(annotation, page.Key, page.SelectMany(row => SyncMappingProfile.Map<InstrumentPageAnnotationDto>(row).DrawElements ?? new List<DrawElementDto>()).ToList());
            }

            _log.Info($"Shared annotation {_shareId} stored as layer {layer.Id}");
            return new AnnotationDownloadResult(layer.Id);
        }
    }
}
