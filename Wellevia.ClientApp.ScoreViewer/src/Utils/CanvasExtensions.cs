using System;
using System.Threading;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    /// <summary>
    /// The SKCanvasView.InvalidateSurface() and SKCanvasView.Invalidate() should be called strictly from the main thread.
    /// But SKCanvasView is used as an element representing pages, not individual items in our case. It doesn not have
    /// a way to use different canvas for individual items and therefore scroll performance is poor. Pagination options
    /// were ruled out for the UI that we had. This class is introduced to provide a simple interface for invalidating
    /// SKCanvasView from any thread.
    /// </summary>
    public static class CanvasExtensions
    {
        /// <summary>
        /// Blocks the calling thread for up to 100 milliseconds while the redraw is queued on the
        /// main thread; after that it returns even if the redraw has not yet run.
        /// </summary>
        public static void InvalidateSurfaceOnMainThread(this SKCanvasView canvasView)
        {
            var handle = new ManualResetEvent(false);
            Device.InvokeOnMainThreadAsync(() =>
            {
                canvasView.InvalidateSurface();
                handle.Set();
            });
            // If called on the main thread, the queued redraw cannot run until this call returns,
            // so the wait always runs out its full 100 milliseconds.
            handle.WaitOne(TimeSpan.FromMilliseconds(100));
        }
    }
}
