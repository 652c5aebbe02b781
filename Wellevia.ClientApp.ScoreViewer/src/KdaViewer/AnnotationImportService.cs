/*
 * Checks with the server whether annotations made elsewhere are waiting to be imported for a score
 * document, shows the user a notice about it, and runs the import. Server calls go through the
 * IPlatformInvoke wrapper of the annotation sync API, and the source type is sent as its
 * URL-encoded enum name. A failed check is logged and reported as nothing pending. The import does
 * not catch failures, and after it succeeds the two sync services pull instrument annotations and
 * then page annotations into the local store.
 */
using System.Web;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.KdaViewer.Api;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Profiles;
using System;
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Exceptions;
using MvvmCross.Logging;

namespace Wellevia.ClientApp.ScoreViewer.KdaViewer
{
    public class AnnotationImportService : IAnnotationImportService
    {
        private readonly IPlatformInvoke<IAnnotationSyncApi> _api;
        private readonly IDialogService _dialogService;
        private readonly IMvxLog _log;

        /// <summary>
        /// Used only after a server-side import, to pull the converted annotations down.
        /// </summary>
        private ISyncService<InstrumentAnnotationDto, InstrumentAnnotationModel, ISyncApi<InstrumentAnnotationModel>> _annotationSyncService;
        private ISyncService<InstrumentPageAnnotationDto, InstrumentPageAnnotationModel, ISyncApi<InstrumentPageAnnotationModel>> _pageSyncService;

        public AnnotationImportService(
            IPlatformInvoke<IAnnotationSyncApi> api,
            IDialogService dialogService,
            IMvxLog log,
            ISyncService<InstrumentAnnotationDto, InstrumentAnnotationModel, ISyncApi<InstrumentAnnotationModel>> annotationSyncService,
            ISyncService<InstrumentPageAnnotationDto, InstrumentPageAnnotationModel, ISyncApi<InstrumentPageAnnotationModel>> pageSyncService
        )
        {
            _api = api;
            _dialogService = dialogService;
            _log = log;
            _annotationSyncService = annotationSyncService;
            _pageSyncService = pageSyncService;
        }

        /// <summary>
        /// Asks the server whether annotations made for this document elsewhere wait to be
        /// imported; a failed request counts as none.
        /// </summary>
        public async Task<bool> CheckPendingAnnotationsForDocument(ScoreSourceType source, string documentId)
        {
            try
            {
                // The enum name is URL-encoded before it goes into the request.
                return await _api.Invoke(api => api.CheckForPendingAnnotations(HttpUtility.UrlEncode(source.ToString()), documentId));
            }
            catch (PlatformInvokeException e)
            {
                // Only PlatformInvokeException is caught, so any other error still reaches the
                // caller.
                _log.Warn($"{nameof(CheckPendingAnnotationsForDocument)}: {e.Message}");
                return false;
            }
        }

        public async Task<bool> ShowInformativeToast()
        {
            // The method returns true only when the dialog answers true.
            return await _dialogService.ShowAsync("Annotations made for this score elsewhere are being imported into your layers.", "Importing annotations", "OK") == true;
        }

        /// <summary>
        /// Has the server convert the pending annotations, then pulls them (instrument and page
        /// annotations) into the local store.
        /// </summary>
        public async Task ImportAnnotationsForDocument(ScoreSourceType source, string documentId)
        {
            // This call has no catch, so if the server request fails, neither pull runs.
            var result = await _api.Invoke(api => api.ImportAnnotations(HttpUtility.UrlEncode(source.ToString()), documentId));
            _log.Info($"{nameof(ImportAnnotationsForDocument)}: {documentId} {result}");
            // The pulls are awaited one after the other, so page annotations are pulled only after
            // the instrument annotation pull has finished. The server result is only logged.
            await _annotationSyncService.PullAsync();
            await _pageSyncService.PullAsync();
        }
    }
}
