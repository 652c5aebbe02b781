/*
 * Prints a PDF that the shared print service has already written to disk, using the macOS print
 * panel. The panel runs on the main thread over the main window. A callback object deletes the
 * file and completes the returned task once the operation has run, so awaiting callers resume only
 * after printing ends.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using MvvmCross.Logging;
using ObjCRuntime;
using PdfKit;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Services;
using Serilog;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class PrintService : BasePdfPrintService
    {
        /// <summary>
        /// Must match the Action name on PrintCallbackHandler.PrintOperation exactly, because
        /// RunOperationModal calls back through this selector.
        /// </summary>
        private const string PrintOperationDidRunSelector = "PrintOperationDidRun:printOperation:succcess:contextInfo";

        public PrintService(IFileStorage fileStorage, IDialogService dialogService, IPrintDatasourceFactory printDatasourceFactory, IMvxLogProvider logProvider)
            : base(fileStorage, dialogService, printDatasourceFactory, logProvider)
        {
        }

        /// <summary>
        /// Hands the PDF to the system print panel; the temporary PDF is deleted once the print
        /// operation has run.
        /// </summary>
        protected override Task InvokePlatformPrinting(PrintTaskInfo printTaskInfo)
        {
            // Completed from the did-run callback rather than here, since the result is only known
            // when AppKit reports the operation has run.
            var printed = new TaskCompletionSource<bool>();
            // The AppKit objects are created and the panel is started on the main thread; the task
            // is returned at once, whatever thread called this.
            NSApplication.SharedApplication.InvokeOnMainThread(() =>
            {
                var document = new PdfDocument(NSUrl.FromFilename(printTaskInfo.Path));
                // Pages are scaled to fit the paper, and the final true lets PdfKit rotate pages
                // automatically.
                var operation = document.GetPrintOperation(NSPrintInfo.SharedPrintInfo, PdfPrintScalingMode.PageScaleToFit, true);
                var handler = new PrintCallbackHandler(() =>
                {
                    // The file is deleted whether or not printing succeeded, since the callback
                    // ignores its success flag.
                    File.Delete(printTaskInfo.Path);
                    // The result is true even for a cancelled print, and TrySetResult tolerates a
                    // repeated callback.
                    printed.TrySetResult(true);
                    return Task.CompletedTask;
                });
                // The handler acts as the delegate that receives the selector; IntPtr.Zero passes
                // no context info.
                operation.RunOperationModal(NSApplication.SharedApplication.MainWindow, handler, new Selector(PrintOperationDidRunSelector), IntPtr.Zero);
            });
            return printed.Task;
        }

        /// <summary>
        /// Derives from NSObject so AppKit can send it the did-run selector.
        /// </summary>
        private class PrintCallbackHandler : NSObject
        {
            private readonly Func<Task> _cleanupAction;

            public PrintCallbackHandler(Func<Task> cleanupAction)
            {
                _cleanupAction = cleanupAction;
            }

            /// <summary>
            /// The selector name must match the callback that NSPrintOperation invokes, or cleanup
            /// never runs.
            /// </summary>
            [Action("PrintOperationDidRun:printOperation:succcess:contextInfo")]
            public async void PrintOperation(NSPrintOperation printOperation, bool success, nint contextInfo)
            {
                await _cleanupAction();
            }
        }
    }
}
