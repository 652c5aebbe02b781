/*
 * Prepares and streams a print job for one instrument version. StartDownloading lists the
 * instrument's pages, picks those to print, and creates a print request to obtain a token. It then
 * downloads each page with that token on up to three concurrent workers, sending results into a
 * buffer the caller reads from. State records the outcome and explains a null return, and Pages is
 * only set once StartDownloading has run. CancelAsync supersedes a request by its token and logs
 * rather than throws on failure.
 */
using KdaViewer.Api;
using KdaViewer.Models;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.Platform.Contracts.Print;
using MvvmCross.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public class PrintDatasource : IPrintDatasource
    {
        /// <summary>
        /// Caps how many page downloads run at once in the action block.
        /// </summary>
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
            // Chosen page numbers switch to page-level printing. With an empty list the whole
            // instrument is printed.
            _printLevel = pageNumbers != null && pageNumbers.Any() ? Wellevia.Shared.PrintRequestLevel.Page : Wellevia.Shared.PrintRequestLevel.Instrument;
            // Null layers become an empty list, so Layers.Any() in DownloadPage needs no null
            // check, and no overlay images are fetched.
            Layers = layers ?? new List<string>();
            _scaleMode = scaleMode;
        }

        public string InstrumentVersionId { get; private set; }
        public IList<string> Layers { get; private set; }
        public IList<PageModel> Pages { get; private set; }
        public PrintDownloadState State { get; private set; }

        public async Task<ISourceBlock<PrintPageFetchResult>> StartDownloading()
        {
            var pagesTask = _instrumentApi.Invoke(api => api.GetInstrumentPages(InstrumentVersionId), withRetry: true);

            await pagesTask.ConfigureAwait(false);

            // A null page list is treated as empty, so the request and the download then run with
            // no pages.
            var pages = pagesTask.Result ?? new List<PageModel>();

            switch (_printLevel)
            {
                // At instrument level every page of the score is printed.
                default:
                    // Pages are sorted by number, so pages returned as 2, 1, 3 print as 1, 2, 3.
                    Pages = pages.OrderBy(p => p.PageNumber).ToList();
                    break;
                // Numbers with no matching page are dropped, so choosing 9 on a five-page score
                // adds nothing.
                case Wellevia.Shared.PrintRequestLevel.Page:
                    // Only pages whose number was chosen are kept, in the order they were chosen.
                    // A number chosen twice yields that page twice.
                    Pages = _pageNumbers.Join(pages, x => x, y => y.PageNumber, (x, y) => y).ToList();
                    break;
            }

            // The request lists the page numbers actually kept, in print order, so it matches the
            // pages downloaded below.
            var printRequest = new PrintRequestRequest
            {
                Level = _printLevel,
                ScaleMode = _scaleMode,
                AnnotationLayerRefs = Layers.ToList(),
                InstrumentVersionRef = InstrumentVersionId,
                Pages = Pages.Select(p => p.PageNumber).ToList()
            };

            Wellevia.Platform.Contracts.Print.PrintRequestResponse printRequestResponse;
            try
            {
                printRequestResponse = await _printRequestApi.Invoke(eh => eh.Create(printRequest)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _log.Error($"Cannot get print token for {nameof(InstrumentVersionId)} {InstrumentVersionId}", ex);
                // A print the user has not paid for is refused with 402 Payment Required.
                State = (ex as PlatformInvokeException)?.StatusCode == HttpStatusCode.PaymentRequired ? PrintDownloadState.NotPaid : PrintDownloadState.DownloadError;
                // When no print token can be obtained, State tells why and null is returned
                // instead of a block, so callers must check for null.
                return null;
            }

            State = PrintDownloadState.Downloading;
            // The buffer collects results for the caller and is completed only after every
            // download has ended.
            var block = new BufferBlock<PrintPageFetchResult>(new ExecutionDataflowBlockOptions { MaxDegreeOfParallelism = DownloadWorkers });

            // DownloadPage returns a Task, so each worker slot stays busy until its page,
            // including any overlay image, has been fetched and sent.
            var downloadBlock = new ActionBlock<PageModel>(page => DownloadPage(printRequestResponse.Jwt, page, block),
                new ExecutionDataflowBlockOptions { MaxDegreeOfParallelism = DownloadWorkers });
            foreach (var page in Pages)
                downloadBlock.Post(page);
            // Completing after posting every page lets Completion finish once all queued pages are
            // processed.
            downloadBlock.Complete();

            // State is set before the buffer is completed, so a reader that sees the buffer finish
            // already finds the final state. DownloadPage catches its own errors, so failed pages
            // add no result and still leave State as Finished.
            var completion = downloadBlock.Completion.ContinueWith(task =>
            {
                if (task.IsCanceled)
                    State = PrintDownloadState.DownloadError;
                else if (task.IsFaulted)
                    State = PrintDownloadState.DownloadError;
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

        /// <summary>
        /// Returns false instead of throwing on any failure, so one bad page neither faults the
        /// action block nor stops the others; that page simply yields no result.
        /// </summary>
        private async Task<bool> DownloadPage(string printToken, PageModel page, ITargetBlock<PrintPageFetchResult> target)
        {
            try
            {
                var printProfilePage = page.PageNumber;
                // The page is fetched with the print token, with the API's retry.
                var content = await _printApi.Invoke(api => api.GetPageToPrint(page.PageId ?? page.Id, printToken), withRetry: true).ConfigureAwait(false);
                var result = new PrintPageFetchResult { Content = await content.ReadAsByteArrayAsync().ConfigureAwait(false), PageModel = page, Success = true };

                // With annotation layers, a second image of dynamic symbols is fetched under an
                // asset id derived from the page id and page number.
                if (Layers.Any())
                {
                    var dynamicSymbols = await _printApi.Invoke(api =>
                                                api.GetPageToPrint(FormatAssetId(FormatId(page.PageId ?? page.Id), printProfilePage), printToken), withRetry: true);
                    result.DynamicSymbolsImage = await dynamicSymbols.ReadAsByteArrayAsync().ConfigureAwait(false);
                }

                // SendAsync waits until the buffer accepts the result, and reports false if the
                // buffer declines it.
                return await target.SendAsync(result);
            }
            catch (Exception ex)
            {
                _log.ErrorException(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Numeric score ids are joined to the page number directly and others with an underscore:
        /// ("123", 4) gives "1234", and ("abc", 4) gives "abc_4".
        /// </summary>
        private string FormatAssetId(string scoreId, int pageNumber)
        {
            return int.TryParse(scoreId, out _)
                ? $"{scoreId}{pageNumber}"
                : $"{scoreId}_{pageNumber}";
        }

        /// <summary>
        /// Keeps the text before the first underscore, so "abc_2_x" gives "abc"; an id without
        /// underscores is returned whole.
        /// </summary>
        private string FormatId(string assetId) => assetId.Split('_').First();
    }
}
