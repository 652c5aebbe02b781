using KdaViewer.Api;
using KdaViewer.Extensions;
using KdaViewer.Models;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.Platform.Contracts.Print;
using MvvmCross.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public class PrintDatasource : IPrintDatasource
    {
        private const int DownloadWorkers = 3;

        private readonly IMvxLog _log;
        private readonly IAnnotationService _annotationService;
        private readonly IPlatformInvoke<IPrintApi> _printApi;
        private readonly IPlatformInvoke<IPrintRequestApi> _printRequestApi;
        private readonly IPlatformInvoke<IInstrument> _instrumentApi;
        private IList<int> _pageNumbers;
        private Wellevia.Shared.PrintRequestLevel _printLevel;
        private Wellevia.Shared.PrintScaleMode _scaleMode;

        public PrintDatasource(IPlatformInvoke<IPrintApi> printApi,
                               IPlatformInvoke<IPrintRequestApi> printRequestApi,
                               IPlatformInvoke<IInstrument> instrumentApi,
                               IMvxLogProvider logProvider,
                               IAnnotationService annotationService,
                               string instrumentVersionId,
                               IList<string> layers,
                               IList<int> pageNumbers,
                               Wellevia.Shared.PrintScaleMode scaleMode)
        {
            _log = logProvider.GetLogFor<PrintDatasource>();
            _annotationService = annotationService;
            _printApi = printApi;
            _printRequestApi = printRequestApi;
            _instrumentApi = instrumentApi;
            InstrumentVersionId = instrumentVersionId;
            _pageNumbers = pageNumbers;
            // Any chosen layer switches to layer-level printing. With an empty list the level is
            // None.
            _printLevel = layers.Any() ? Wellevia.Shared.PrintRequestLevel.Layer : Wellevia.Shared.PrintRequestLevel.None;
            Layers = layers;
            _scaleMode = scaleMode;
        }

        public string InstrumentVersionId { get; private set; }
        public IList<string> Layers { get; private set; }
        public IList<PageModel> Pages { get; private set; }
        public PrintDownloadState State { get; private set; }

        public async Task<ISourceBlock<PrintPageFetchResult>> StartAsync()
        {
            var pagesTask = _instrumentApi.SafeRetryAsync(5, TimeSpan.FromSeconds(2), eh => eh.Invoke(api => api.GetPrintProfileScore(new Platform.Contracts.Instrument.PrintProfileInstrumentScoreRequest
            {
                InstrumentVersionId = InstrumentVersionId,
                ScaleMode = _scaleMode
            })));

            var blocksTask = _annotationService.GetPreparedForPrintPageModelsAsync(InstrumentVersionId, Layers);
            // The score and the annotation data are fetched concurrently. Reading Result
            // afterwards does not block, because both tasks have already finished.
            await Task.WhenAll(pagesTask, blocksTask).ConfigureAwait(false);

            var pages = pagesTask.Result;
            var annotationBlocks = blocksTask.Result;

            switch (_printLevel)
            {
                // At any level other than Layer no pages are queued, so the returned block
                // completes with no results.
                default:
                    Pages = new List<PageModel>();
                    break;
                case Wellevia.Shared.PrintRequestLevel.Layer:
                    // Only pages whose Number matches an annotation block are kept, in the order
                    // of the annotation blocks. Two blocks with the same number yield that page
                    // twice.
                    Pages = annotationBlocks.Join(pages, x => x.Number, y => y.Number, (x, y) => y).ToList();
                    break;
            }

            var printRequest = new PrintRequestRequest
            {
                Level = _printLevel,
                Scale = _scaleMode,
                AvailableLayerIds = Layers.ToList(),
                InstrumentVersionId = InstrumentVersionId
            };

            Wellevia.Platform.Contracts.Print.PrintRequestResponse printRequestResponse;
            try
            {
                printRequestResponse = await _printRequestApi.Invoke(eh => eh.RequestInstrumentPrint(printRequest)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _log.Error($"Cannot get print token for {nameof(InstrumentVersionId)} {InstrumentVersionId}", ex);
                State = PrintDownloadState.Unknown;
                // When no print token can be obtained, State becomes Unknown and null is returned
                // instead of a block, so callers must check for null.
                return null;
            }

            var block = new BufferBlock<PrintPageFetchResult>(new ExecutionDataflowBlockOptions { MaxDegreeOfParallelism = DownloadWorkers });

            // At most three pages download at once. Each finished page is sent into the buffer
            // that the caller reads.
            var downloadBlock = new ActionBlock<PageModel>(page => DownloadPage(printRequestResponse.Token, page, block),
                new ExecutionDataflowBlockOptions { MaxDegreeOfParallelism = DownloadWorkers });
            foreach (var page in Pages)
                downloadBlock.Post(page);
            // Complete is called after every page is posted, so the completion task can finish
            // once the queue drains.
            downloadBlock.Complete();

            // The download outcome is mapped onto State, and then the buffer is completed so
            // consumers see the end of the stream. DownloadPage catches its own exceptions, so a
            // failed page only logs and returns false and does not fault the block.
            var completion = downloadBlock.Completion.ContinueWith(task =>
            {
                if (task.IsCanceled)
                    State = PrintDownloadState.Cancelled;
                else if (task.IsFaulted)
                    State = PrintDownloadState.Faulted;
                else if (task.IsCompleted)
                    State = PrintDownloadState.Finished;

                block.Complete();
            });

            return block;
        }

        public async Task CancelAsync(string printToken)
        {
            try
            {
                await _printApi.Invoke(eh => eh.SupersedePrintRequest(printToken));
            }
            catch(Exception ex)
            {
                //Just log and skip the exception.
                _log.ErrorException("Error canceling print", ex);
            }
        }

        private async Task<bool> DownloadPage(string printToken, PageModel page, ITargetBlock<PrintPageFetchResult> target)
        {
            try
            {
                var printProfilePage = PageModelExtensions.GetPageNumberFromPrintProfilePageNumber(page.Number);
                // This overwrites Number on the shared PageModel, so the page objects in Pages
                // carry the converted number from this point on.
                page.Number = printProfilePage;
                // Retries up to 5 times, 1 second apart, with the extra 90-second argument passed
                // to SafeRetryAsync.
                var content = await _instrumentApi.SafeRetryAsync(5, TimeSpan.FromSeconds(1), eh => eh.Invoke(api =>
                                               api.GetPrintProfilePage(new Platform.Contracts.Instrument.PrintProfileScorePageRequest
                                               {
                                                   InstrumentVersionId = InstrumentVersionId,
                                                   PageId = page.AssetId,
                                                   PrintToken = printToken
                                               }), TimeSpan.FromSeconds(90))).ConfigureAwait(false);
                var result = new PrintPageFetchResult { Content = content, PageModel = page};

                if (_printLevel == Wellevia.Shared.PrintRequestLevel.Layer)
                {
                    // The layer image uses a derived page id, for example asset id "123_4" on page
                    // 4 becomes "1234".
                    var dynamicSymbols = await _instrumentApi.SafeRetryAsync(5, TimeSpan.FromSeconds(1), eh => eh.Invoke(api =>
                                                api.GetPrintProfilePage(new Platform.Contracts.Instrument.PrintProfileScorePageRequest
                                                {
                                                    InstrumentVersionId = InstrumentVersionId,
                                                    PageId = FormatAssetId(FormatId(page.AssetId), printProfilePage),
                                                    PrintToken = printToken
                                                })));
                    result.DynamicSymbolsImage = await dynamicSymbols.ReadAsByteArrayAsync().ConfigureAwait(false);
                }

                // The buffer is unbounded, so this send does not wait on slow consumers.
                return await target.SendAsync(result);
            }
            catch (Exception ex)
            {
                _log.ErrorException(ex.Message, ex);
                return false;
            }
        }

        private string FormatAssetId(string scoreId, int pageNumber)
        {
            // Numeric ids are joined with the page number directly, so "123" and 4 give "1234".
            // Other ids use an underscore, so "ab" and 4 give "ab_4".
            return Wellevia.Shared.StringExtensions.CanConvertToInt(scoreId)
                ? $"{scoreId}{pageNumber}"
                : $"{scoreId}_{pageNumber}";
        }

        /// <summary>
        /// Keeps only the text before the first underscore, so "123_4" gives "123". An id with no
        /// underscore is returned unchanged.
        /// </summary>
        private string FormatId(string assetId) => assetId.Split('_').First();
    }
}
