using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using Microsoft.AppCenter.Analytics;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Constants;
using Wellevia.ClientApp.Core.Helpers;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Views;
using Wellevia.ClientApp.Mac.Views;
using Wellevia.ClientApp.Mac.Views.Pages;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Pages;
using Wellevia.ClientApp.Core.Services.Snapshots;
using Wellevia.MacOSUtils;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// Captures the main window and keeps the latest capture until DisposeLastScreenshot is called.
    /// </summary>
    public class SnapshotService : ISnapshotService
    {
        private NSImage _lastScreenshot;
        private IScreenInfo _screenInfo;

        /// <summary>
        /// Only a window of type MainWindow counts. This is null when none is open, so callers must
        /// handle a missing window.
        /// </summary>
        protected NSWindow MainWindow => NSApplication.SharedApplication.Windows.FirstOrDefault(window => window is MainWindow);

        public SnapshotService(IScreenInfo screenInfo)
        {
            _screenInfo = screenInfo;
        }

        /// <summary>
        /// This releases the native image. The field keeps its reference, so a second call disposes
        /// the same object again.
        /// </summary>
        public void DisposeLastScreenshot()
        {
            _lastScreenshot?.Dispose();
        }
    }
}
