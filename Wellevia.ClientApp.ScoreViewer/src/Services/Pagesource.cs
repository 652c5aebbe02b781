/*
 * Fetches a score's page list and individual page images, choosing the backend by the score's
 * source type: the preview, score and instrument APIs for remote scores, and the local upload data
 * source for local ones. The desired quality is read once from device info at construction and
 * sent with preview and publisher page requests. Remote listing goes through SafeRetryAsync with a
 * limit of 25 and a two-second spacing. A 401 or 403 becomes an empty list, and other platform
 * failures show an error dialog before being rethrown.
 */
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
            // This is read once here, so a later quality change on the device applies only to
            // instances created after it.
            _desiredScoreQuality = deviceInfoService.GetDesiredScoreQuality();
        }

        private readonly IPlatformInvoke<IInstrument> _instrumentApi;
        private readonly IPlatformInvoke<IScoreApi> _scoreApi;
        private readonly IPlatformInvoke<IPreviewApi> _previewApi;
        private readonly ILocalUploadDataSource _localUploadParseService;
        private readonly IDialogService _dialogService;
        private readonly MvvmCross.Logging.IMvxLog _log;
        private readonly int _desiredScoreQuality;

        public async Task<HttpContent> GetPageContentAsync(ScoreSourceType sourceType, KdaStoreItem item, string pageId)
        {
            // Debug.Assert runs only in debug builds; in release, Unknown and File fall through to
            // the default branch and throw ArgumentOutOfRangeException.
            Debug.Assert(sourceType != ScoreSourceType.Unknown);
            Debug.Assert(sourceType != ScoreSourceType.File);

            switch (sourceType)
            {
                case ScoreSourceType.Preview:
                    // Preview pages are addressed by the item's TokenId, not its Id.
                    var sampleScore = await _previewApi.Invoke(api => api.PreviewPage(pageId, item.TokenId, _desiredScoreQuality));
                    return sampleScore;

                case ScoreSourceType.Publisher:
                case ScoreSourceType.KnownSource:
                    var instrumentScore = await _scoreApi.Invoke(api => api.InstrumentPage(item.Id, pageId, _desiredScoreQuality));
                    return instrumentScore;

                // Unlike UserFileRef, this case uses item.Id directly and sends no quality.
                case ScoreSourceType.User:
                    // The request is built inside the lambda, so each invocation asks for the page
                    // afresh.
                    var score = await _scoreApi.Invoke2(api => {
                        return api.UserUploadedPage(item.Id, pageId);
                    });
                    return score;

                case ScoreSourceType.UserFileRef:
                    // Falls back to item.Id when the item has no UserFileRefId.
                    return await _scoreApi.Invoke(api => api.UserInstrumentPage(item.UserFileRefId ?? item.Id, pageId));

                // For example, pageId "abc_12" gives LastIndexOf 3, so "12" is passed. An id with
                // no underscore gives -1, so Substring(0) passes the whole id.
                case ScoreSourceType.LocalUpload:
                    // Local page ids end with the page number ("{id}_{number}").
                    return await _localUploadParseService.LocalParsedPage(item.Id, pageId.Substring(pageId.LastIndexOf('_') + 1));
                default:
                    throw new ArgumentOutOfRangeException(nameof(sourceType));
            }
        }

        public async Task<IList<PageModel>> GetPagesAsync(ScoreSourceType sourceType, KdaStoreItem item)
        {
            Debug.Assert(sourceType != ScoreSourceType.Unknown);
            Debug.Assert(sourceType != ScoreSourceType.File);

            // This limit is passed to SafeRetryAsync with a two-second spacing for each remote
            // listing.
            const int maxRetries = 25;
            try
            {
                switch (sourceType)
                {
                    case ScoreSourceType.Preview:
                        return await _instrumentApi.SafeRetryAsync(maxRetries, TimeSpan.FromSeconds(2), eh => eh.Invoke(api => api.GetPreviewPages(item.TokenId)));

                    case ScoreSourceType.Publisher:
                    case ScoreSourceType.KnownSource:
                        return await _instrumentApi.SafeRetryAsync(maxRetries, TimeSpan.FromSeconds(2), eh => eh.Invoke(api => api.GetInstrumentPages(item.Id)));
                    case ScoreSourceType.User:
                    case ScoreSourceType.UserFileRef:
                        // User and UserFileRef share one listing call, keyed by UserFileRefId when
                        // present and by Id otherwise.
                        return await _instrumentApi.SafeRetryAsync(maxRetries, TimeSpan.FromSeconds(2), eh => eh.Invoke(api => api.GetUserUploadedPages(item.UserFileRefId ?? item.Id)));

                    case ScoreSourceType.LocalUpload:
                        return await _localUploadParseService.GetLocalParsedPages(item.Id);
                    default:
                        // This is not a PlatformInvokeException, so it escapes the catch below
                        // unchanged. The same holds for exceptions of other types from the local
                        // data source.
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (PlatformInvokeException e)
            {
                if (e.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // For asset store - unauthorized users gets a 401 error on this endpoint
                    return new List<PageModel>();
                }

                if (e.StatusCode == HttpStatusCode.Forbidden)
                {
                    // For Instrument - unauthorized users get a 403 error on this endpoint
                    return new List<PageModel>();
                }

                // Any other platform failure is shown to the user. Popups are closed only when the
                // dialog returns exactly true, and the original exception is then rethrown with
                // its stack intact.
                var ok = await _dialogService.ShowAsync(e.Message, "Cannot open score", "OK");
                if (ok == true)
                {
                    await _dialogService.CloseAllPopups();
                }

                throw;
            }
        }
    }
}
