/*
 * Sends error reports to the MvvmCross log; a low-disk report also logs a warning and then raises
 * DiskStorageFull so listeners can respond.
 */
using System;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using MvvmCross.Logging;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public class ErrorReporter : IErrorReporter
	{
        private readonly IMvxLog _log;

        public ErrorReporter(IMvxLog log)
        {
            _log = log;
        }

        public event EventHandler DiskStorageFull;

        /// <summary>
        /// Logs an error the score viewer could not recover from.
        /// </summary>
        public void ReportException(string message)
        {
            _log.Error(message);
        }

        public void ReportLowDiskStorageError()
        {
            _log.Warn("The disk storage is full");
            // The event is raised after the warning is logged, and the null-conditional call skips
            // it when nobody has subscribed.
            DiskStorageFull?.Invoke(this, EventArgs.Empty);
        }
    }
}
