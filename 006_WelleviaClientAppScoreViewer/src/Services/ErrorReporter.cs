using System;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Rendering;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Views.Rendering;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    /// <summary>
    /// Implements IErrorReporter, but nothing in this class raises DiskStorageFull and the report
    /// method has no body.
    /// </summary>
    public class ErrorReporter : IErrorReporter
	{
        public event EventHandler DiskStorageFull;

        public void ReportLowDiskStorageError()
        {
            
        }
    }
}
