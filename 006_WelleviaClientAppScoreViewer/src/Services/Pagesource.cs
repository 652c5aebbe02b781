using KdaViewer.Api;
using KdaViewer.Models;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Instrument;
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
            _desiredScoreQuality = deviceInfoService.DesiredScoreQuality;
        }

        private readonly IPlatformInvoke<IInstrument> _instrumentApi;
        private readonly IPlatformInvoke<IScoreApi> _scoreApi;
        private readonly IPlatformInvoke<IPreviewApi> _previewApi;
        private readonly ILocalUploadDataSource _localUploadParseService;
        private readonly IDialogService _dialogService;
        private readonly MvvmCross.Logging.IMvxLog _log;
        private readonly int _desiredScoreQuality;

        /// <summary>
        /// Fetches a single page. The asserts only run in debug builds; in release, File or Unknown
        /// reaches the default case and throws ArgumentOutOfRangeException.
        /// </summary>
        async Task<HttpContent> GetScoreContentAsync(KdaStoreItem item, string pageId, ScoreSourceType sourceType)
        {
            Debug.Assert(sourceType != ScoreSourceType.Unknown);
            Debug.Assert(sourceType != ScoreSourceType.File);

            switch (sourceType)
            {
                case ScoreSourceType.AssetStoreSample:
                    var sampleScore = await _previewApi.Invoke(api => api.GetSvgScore(item.AssetStoreId, pageId));
                    return sampleScore.Content;

                case ScoreSourceType.Instrument:
                    var instrumentScore = await _instrumentApi.Invoke(api => api.GetInstrumentScore(new Platform.Contracts.Instrument.InstrumentScoreRequest
                    {
                        InstrumentId = item.InstrumentId,
                        InstrumentVersionId = item.InstrumentVersionId,
                        PageId = pageId
                    }));
                    return instrumentScore.Content;

                case ScoreSourceType.AssetStoreScore:
                    // The request is built inside the lambda, so each invocation creates a fresh
                    // ScoreRequest using the quality captured at construction.
                    var score = await _scoreApi.Invoke(api => {
                        var request = new ScoreRequest()
                        {
                            ScoreId = pageId,
                            VersionId = item.AssetVersionId,
                            Quality = _desiredScoreQuality
                        };
                        return api.GetScore(request);
                    });
                    return score.Content;
                default:
                    throw new ArgumentOutOfRangeException(nameof(sourceType));
            }
        }

        /// <summary>
        /// Each bundle request is retried up to 25 times, 2 seconds apart, before a
        /// PlatformInvokeException reaches the handler below.
        /// </summary>
        async Task<IList<PageModel>> GetPagesAsync(KdaStoreItem item, ScoreSourceType sourceType)
        {
            Debug.Assert(sourceType != ScoreSourceType.Unknown);
            Debug.Assert(sourceType != ScoreSourceType.File);

            const int maxRetries = 25;
            try
            {
                switch (sourceType)
                {
                    case ScoreSourceType.AssetStoreSample:
                        return await _previewApi.SafeRetryAsync(maxRetries, TimeSpan.FromSeconds(2), eh => eh.Invoke(api => api.GetScoreBundle(item.AssetStoreId)));

                    case ScoreSourceType.Instrument:
                        return await _instrumentApi.SafeRetryAsync(maxRetries, TimeSpan.FromSeconds(2), eh => eh.Invoke(api => api.GetInstrumentScoreBundle(new InstrumentScoreBundleRequest
                        {
                            InstrumentId = item.InstrumentId,
                            InstrumentVersionId = item.InstrumentVersionId,
                            AssetId = item.AssetId,
                            AssetVersionId = item.AssetVersionId,
                            DeviceProfile = (byte)_desiredScoreQuality
                        })));
                    case ScoreSourceType.AssetStoreScore:
                        return await _scoreApi.SafeRetryAsync(maxRetries, TimeSpan.FromSeconds(2), eh => eh.Invoke(api => api.GetScoreBundle(new ScoreRequest()
                        {
                            AssetPackageVersionId = item.AttachedPackageVersionId,
                            VersionId = item.AssetVersionId,
                            ScoreId = item.AssetId,
                            Quality = item.Variant
                        })));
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
                    // For asset store - unauthorized users gets a 401 error on this endpoint
                    return new List<PageModel>();
                }

                if (e.StatusCode == HttpStatusCode.Forbidden)
                {
                    // For Instrument - unauthorized users get a 403 error on this endpoint
                    return new List<PageModel>();
                }

                // Any other failure shows a warning that cannot be dismissed by tapping outside
                // it. The exception is still rethrown after the user responds, so callers must
                // handle it.
                var ok = await _dialogService.ShowCustomAlertAsync("Cannot open score", e.Message, alertType: AlertType.Warning, isPopupDismissible: false);
                if (ok)
                {
                    await _dialogService.DismissCustomAlertAsync();
                }

                throw;
            }
        }
    }
}
