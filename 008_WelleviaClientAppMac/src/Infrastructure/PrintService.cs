using System;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Wellevia.ClientApp.ScoreViewer.Services;
using Serilog;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class PrintService : BasePdfPrintService
    {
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
