using KdaViewer.Api;
using KdaViewer.Models;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public class Pagesource : IPagesource
    {
        public Pagesource(IPlatformInvoke<IInstrument> instrumentApi, 
                                      IPlatformInvoke<IScoreApi> scoreApi, 
                                      IPlatformInvoke<IPreviewApi> previewApi,
                                      IDialogService dialogService,
                                      ILocalUploadDataSource localUploadParseService,
                                      IDeviceInfoService deviceInfoService)
        {
            _instrumentApi = instrumentApi;
            _scoreApi = scoreApi;
            _previewApi = previewApi;
            _dialogService = dialogService;
            _localUploadParseService = localUploadParseService;
            // The quality is read once, at construction, and then used for every later request.
            _desiredScoreQuality = deviceInfoService.GetDesiredScoreQuality();
        }

        private readonly IPlatformInvoke<IInstrument> _instrumentApi;
        private readonly IPlatformInvoke<IScoreApi> _scoreApi;
        private readonly IPlatformInvoke<IPreviewApi> _previewApi;
        private readonly ILocalUploadDataSource _localUploadParseService;
        private readonly IDialogService _dialogService;
        private readonly MvvmCross.Logging.IMvxLog _log;
        private readonly int _desiredScoreQuality;

        /// <summary>
        /// Fetches the content of a single page from the endpoint of its source; an unknown source
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public async Task<HttpContent> GetPageContentAsync(ScoreSourceType sourceType, KdaStoreItem item, string pageId)
        {
            switch (sourceType)
            {
                case ScoreSourceType.Preview:
                    return await _previewApi.Invoke(api => api.PreviewPage(pageId, item.TokenId, _desiredScoreQuality));

                case ScoreSourceType.LocalUpload:
                    // Local page ids end with the page number ("{id}_{number}").
                    return await _localUploadParseService.LocalParsedPage(item.Id, pageId.Substring(pageId.LastIndexOf('_') + 1));

                case ScoreSourceType.User:
                    return await _scoreApi.Invoke(api => api.UserUploadedPage(item.Id, pageId));

                case ScoreSourceType.UserFileRef:
                    return await _scoreApi.Invoke(api => api.UserInstrumentPage(item.UserFileRefId ?? item.Id, pageId));

                case ScoreSourceType.Publisher:
                case ScoreSourceType.KnownSource:
                    return await _scoreApi.Invoke(api => api.InstrumentPage(item.Id, pageId, _desiredScoreQuality));
                default:
                    throw new ArgumentOutOfRangeException(nameof(sourceType));
            }
        }

        /// <summary>
        /// Page lists from the server are requested with the API's retry before a
        /// PlatformInvokeException reaches the handler below.
        /// </summary>
        public async Task<IList<PageModel>> GetPagesAsync(ScoreSourceType sourceType, KdaStoreItem item)
        {
            try
            {
                switch (sourceType)
                {
                    case ScoreSourceType.Preview:
                        return await _instrumentApi.Invoke(api => api.GetPreviewPages(item.TokenId), withRetry: true);

                    case ScoreSourceType.LocalUpload:
                        return await _localUploadParseService.GetLocalParsedPages(item.Id);

                    case ScoreSourceType.User:
                    case ScoreSourceType.UserFileRef:
                        return await _instrumentApi.Invoke(api => api.GetUserUploadedPages(item.UserFileRefId ?? item.Id), withRetry: true);

                    case ScoreSourceType.Publisher:
                    case ScoreSourceType.KnownSource:
                        return await _instrumentApi.Invoke(api => api.GetInstrumentPages(item.Id), withRetry: true);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (PlatformInvokeException e)
            {
                // Access denials come back as an empty list, so the caller sees a score with no
                // pages and no dialog is shown.
                if (e.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Unauthorized users get a 401 error on this endpoint
                    return new List<PageModel>();
                }

                if (e.StatusCode == HttpStatusCode.Forbidden)
                {
                    // Users without access to the instrument get a 403 error on this endpoint
                    return new List<PageModel>();
                }

                // Any other failure shows a warning. The exception is still rethrown after the user
                // responds, so callers must handle it.
                await _dialogService.ShowAsync(e.Message, "Cannot open score", "OK");

                throw;
            }
        }
    }
}
