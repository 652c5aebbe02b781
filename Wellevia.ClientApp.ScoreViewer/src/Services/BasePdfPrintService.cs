/*
 * Builds a PDF from chosen score pages and passes it to platform printing. Print sets IsRunning
 * and calls TryPrintAsync, which runs on a pool thread, asks the user to confirm and opens a
 * loading popup. TryPrintToDeviceAsync then gets a datasource from the factory, starts its
 * download and hands the resulting source block to FetchPdfAsync. FetchPdfAsync draws each
 * received page image into an in-memory PDF and saves it as a temporary file. A subclass prints
 * that file through InvokePlatformPrinting. Progress flows from PostProgress through the
 * PrintProgressChanged event to the popup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using KdaViewer.Models;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Shared;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public abstract class BasePdfPrintService : IPrintService
    {
        /// <summary>
        /// Default dpi is 72. Increasing the default dpi allows us to print a higher quality image
        /// </summary>
        private const int PageDefaultDpi = 300;

        /// <summary>
        /// Every print run passes this same name to the file storage, so all runs write to one
        /// temporary file name.
        /// </summary>
        private const string TemporaryFileName = "temp_print.pdf"; 

        private readonly IFileStorage _fileStorage;
        private readonly IPrintDatasourceFactory _printDatasourceFactory;
        /// <summary>
        /// Backing delegate for the explicit PrintProgressChanged event; PostProgress invokes it.
        /// </summary>
        private EventHandler<PrintProgressEventArgs> _progressHandlerField;
        protected IMvxLog Log { get; }
        protected IDialogService DialogService { get; }

        public BasePdfPrintService(
            IFileStorage fileStorage,
            IDialogService dialogService,
            IPrintDatasourceFactory printDatasourceFactory,
            IMvxLogProvider logProvider)
        {
            _fileStorage = fileStorage ?? throw new ArgumentNullException(nameof(fileStorage));
            Log = logProvider.GetLogFor(GetType());
            DialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
            _printDatasourceFactory = printDatasourceFactory ?? throw new ArgumentNullException(nameof(printDatasourceFactory));
        }

        /// <summary>
        /// Delegate.Combine with a null field returns the added handler alone. Delegate.Remove of
        /// the last handler leaves the field null, so PostProgress then does nothing.
        /// </summary>
        public event EventHandler<PrintProgressEventArgs> PrintProgressChanged
        {
            add { _progressHandlerField = (EventHandler<PrintProgressEventArgs>) Delegate.Combine(_progressHandlerField, value); }
            remove { _progressHandlerField = (EventHandler<PrintProgressEventArgs>) Delegate.Remove(_progressHandlerField, value); }
        }

        /// <summary>
        /// Returns NoContent when no page numbers are given and Cancelled when the user does not
        /// answer "Yes". Otherwise it returns the result of TryPrintToDeviceAsync. Exceptions
        /// propagate after the loading popup is closed.
        /// </summary>
        public async Task<PrintTaskInfo> TryPrintAsync(
            string instrumentVersionId,
            IList<int> pageNumbers = null,
            IList<string> layers = null,
            PrintScaleMode scaleMode = PrintScaleMode.Content)
        {
            LoadingPopupViewModel loadingPopup = null;
            // loadingPopup is assigned inside the lambda and read after the await, so the popup
            // can be closed once the whole flow has finished.
            var printTaskInfo = await Task.Run(async () =>
                {
                    if (pageNumbers == null || pageNumbers?.Count == 0)
                    {
                        return new PrintTaskInfo(TaskCompletionType.NoContent);
                    }

                    // For pageNumbers {3, 5} the question reads "Do you want to print pages 3,
                    // 5?". For {4} it reads "page 4". Any answer other than true, such as "No" or
                    // a dismissal, cancels.
                    if (await DialogService.ShowAsync($"Do you want to print page{(pageNumbers?.Count > 1 ? "s" : string.Empty)} {string.Join(", ", pageNumbers)}?",
                        "Print", "Yes", "No") != true)
                    {
                        return new PrintTaskInfo(TaskCompletionType.Cancelled);
                    }

                    // Turns cached/total into a 0 to 1 fraction: 2 of 8 cached pages posts 0.25,
                    // and a total of 0 posts 0 instead of dividing by zero. The popup is assigned
                    // on the next line, so progress raised before then is dropped by the
                    // null-conditional call.
                    PrintProgressChanged += (o, args) => loadingPopup?.PostProgress(progress: args.TotalPages == 0 ? 0 : (double) args.CachedPages / args.TotalPages);
                    loadingPopup = await Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLoadingPopup($"Preparing to print page{(pageNumbers?.Count > 1 ? "s" : string.Empty)} {string.Join(", ", pageNumbers)}...");
                    try
                    {
                        return await TryPrintToDeviceAsync(instrumentVersionId, pageNumbers, layers, scaleMode);
                    }
                    catch
                    {
                        // On failure the popup is closed here, because the close after Task.Run is
                        // not reached when the exception is rethrown.
                        if (loadingPopup != null)
                        {
                            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(loadingPopup);
                        }
                        throw;
                    }
                }
            );
            // Still null on the NoContent and Cancelled paths, because the popup is opened only
            // after confirmation.
            if (loadingPopup != null)
            {
                await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(loadingPopup);
            }
            return printTaskInfo;
        }

        /// <summary>
        /// Reads page results from the source until it completes or pages.Count pages have been
        /// drawn. Each page is sized to its bounds, and its image is drawn at the origin. Progress
        /// is posted as 0 first and then after each page. Returns the path of the saved temporary
        /// file.
        /// </summary>
        private async Task<string> FetchPdfAsync(ISourceBlock<PrintPageFetchResult> source, IList<PageModel> pages)
        {
            PostProgress(pages.Count, 0);

            using (var writeStream = new MemoryStream())
            using (var document = SKDocument.CreatePdf(writeStream))
            {
                var totalPages = pages.Count;
                var finishedPages = 0;
                // OutputAvailableAsync turns false once the source has completed and is empty, so
                // the loop also ends when fewer pages arrive than expected.
                while (await source.OutputAvailableAsync())
                {
                    var fetchResult = source.Receive();
                    // A page that did not come as an image is left out of the PDF.
                    if (fetchResult.PageSurface == null)
                    {
                        continue;
                    }

                    // The page size and its content rectangle both come from PageBounds. Bounds of
                    // 595×842 give a 595×842 point page.
                    var canvas = document.BeginPage((float) fetchResult.PageBounds.Width, (float) fetchResult.PageBounds.Height, SKRect.Create((float) fetchResult.PageBounds.Width, (float) fetchResult.PageBounds.Height));

                    using (var contentPaint = new SKPaint())
                    {
                        fetchResult.PageSurface.Draw(
                            canvas,
                            0,
                            0,
                            contentPaint);
                    }

                    document.EndPage();
                    
                    finishedPages++;
                    PostProgress(totalPages, finishedPages);
                    
                    // Stops without waiting for the source to complete once the expected count is
                    // reached. Skipped results without an image do not count toward it.
                    if (finishedPages >= pages.Count)
                    {
                        break;
                    }
                }

                // Closing the document writes the finished PDF into writeStream; the stream is
                // rewound before it is saved.
                document.Close();
                document.Dispose();
                // The PDF goes to the app's temporary folder; its full path is handed on.
                writeStream.Position = 0;
                return await _fileStorage.AddOrUpdateLocalTempFile(TemporaryFileName, writeStream);
            }
        }

        /// <summary>
        /// Returns Failed, carrying the datasource's state, when the download yields no source or
        /// no pages. Otherwise it builds the PDF and returns Ok with the file path, pages and state
        /// after platform printing.
        /// </summary>
        private async Task<PrintTaskInfo> TryPrintToDeviceAsync(string instrumentVersionId, IList<int> pageNumbers, IList<string> layers, PrintScaleMode scaleMode)
        {
            var printDatasource = _printDatasourceFactory.Get(instrumentVersionId, layers, pageNumbers, scaleMode);
            var source = await printDatasource.StartDownloading();
            // The pages the print request covers, in the order they were chosen.
            var pages = printDatasource.Pages;
            if (source == null || pages == null || pages.Count == 0)
            {
                return new PrintTaskInfo(TaskCompletionType.Failed) { DownloadState = printDatasource.State };
            }

            var path = await FetchPdfAsync(source, pages);

            var printTaskInfo = new PrintTaskInfo(TaskCompletionType.Ok, _fileStorage, path) { Pages = pages, DownloadState = printDatasource.State };
            // Awaited before returning, so the loading popup stays open until the platform
            // printing call finishes.
            await InvokePlatformPrinting(printTaskInfo);
            return printTaskInfo;
        }

        /// <summary>
        /// Only Print sets this.
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Prints the chosen pages and waits until the print has run;
        /// IsRunning is true meanwhile.
        /// </summary>
        public async Task Print(string instrumentVersionId, IList<string> layers = null, IList<int> pageNumbers = null, PrintScaleMode scaleMode = PrintScaleMode.Content)
        {
            // Set before the first await and cleared in finally, so it also returns to false when
            // printing throws.
            IsRunning = true;
            try
            {
                var printTaskInfo = await TryPrintAsync(instrumentVersionId, pageNumbers, layers, scaleMode);
                // Pages the server refused or that could not be downloaded: the print windows'
                // error message says so.
                if (printTaskInfo.Completion == TaskCompletionType.Failed)
                {
                    await DialogService.ShowError(AppResource.PurchaseItemUnavailable);
                }
            }
            finally
            {
                IsRunning = false;
            }
        }

        /// <summary>
        /// Raises PrintProgressChanged with total and finished page counts; does nothing when there
        /// are no subscribers.
        /// </summary>
        protected void PostProgress(int totalPages, int finishedPages) => _progressHandlerField?.Invoke(this, new PrintProgressEventArgs(totalPages, finishedPages));

        /// <summary>
        /// Each platform subclass sends the PDF described by printTaskInfo to its own printing
        /// system.
        /// </summary>
        protected abstract Task InvokePlatformPrinting(PrintTaskInfo printTaskInfo);
    }
}
