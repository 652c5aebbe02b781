/*
 * Reads the main screen's visible frame and backing scale on the main thread, and blocks the
 * calling thread on a ManualResetEvent until both are stored.
 */
using System.Threading;
using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.ScoreViewer.Services;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class ScreenInfo : ScreenInfoBase
    {
        public override void Init()
        {
            var mre = new ManualResetEvent(false);

            NSApplication.SharedApplication.InvokeOnMainThread(() =>
            {
                var screenSize = NSScreen.MainScreen.VisibleFrame;

                var scale = NSScreen.MainScreen.BackingScaleFactor;

                // The size is stored in pixels: a 1440x875 frame at scale 2 gives 2880x1750.
                this.UpdateSize((float)screenSize.Width * scale, (float)screenSize.Height * scale);
                this.Scale = scale;
                mre.Set();
            });

            mre.WaitOne();
        }
    }
}
