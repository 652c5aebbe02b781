/*
 * Captures the main window's content view as an NSImage and hands back the latest capture on
 * request. TakeScreenshot draws on the main thread and completes its task once that work has run.
 * GetLastScreenshot returns the stored image cast to the requested type.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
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
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Mac.Views;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.MacOSUtils;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class SnapshotService : ISnapshotService
    {
        private NSImage _lastScreenshot;
        private IScreenInfo _screenInfo;

        /// <summary>
        /// The first open window whose type is MainWindow; it is null when no such window exists,
        /// which TakeScreenshot treats as nothing to capture.
        /// </summary>
        protected NSWindow MainWindow => NSApplication.SharedApplication.Windows.FirstOrDefault(window => window is MainWindow);

        public SnapshotService(IScreenInfo screenInfo)
        {
            _screenInfo = screenInfo;
        }

        public void DisposeLastScreenshot()
        {
            _lastScreenshot?.Dispose();
        }

        /// <summary>
        /// Draws the main window's content into a new image, which replaces the last capture.
        /// </summary>
        public Task TakeScreenshot()
        {
            var captured = new TaskCompletionSource<bool>();
            // Drawing must run on the main thread, so the returned task finishes only after this
            // block has run.
            NSApplication.SharedApplication.InvokeOnMainThread(() =>
            {
                var view = MainWindow?.ContentView;
                if (view != null)
                {
                    // The rep is sized to the view's bounds, and CacheDisplay draws the view and
                    // its subviews into it.
                    var bitmap = view.BitmapImageRepForCachingDisplayInRect(view.Bounds);
                    view.CacheDisplay(view.Bounds, bitmap);
                    var image = new NSImage(view.Bounds.Size);
                    image.AddRepresentation(bitmap);
                    _lastScreenshot = image;
                }
                // Completes even when no window was found, so an awaiting caller never hangs; the
                // bool records whether an image was taken.
                captured.TrySetResult(view != null);
            });
            return captured.Task;
        }

        /// <summary>
        /// Returns null when nothing was captured or when the image is not a T, for example when a
        /// type other than NSImage is requested.
        /// </summary>
        public T GetLastScreenshot<T>() where T : class => _lastScreenshot as T;
    }
}
