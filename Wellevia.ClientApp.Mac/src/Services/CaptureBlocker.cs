using AppKit;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.MacOSUtils;

namespace Wellevia.ClientApp.Mac.Services
{
    /// <summary>
    /// Blocks or allows the capture of the main window through the native capture blocker.
    /// </summary>
    public class CaptureBlocker : ICaptureBlocker
    {
        public void BlockCapture()
        {
            WindowCaptureBlocker.BlockCapture(NSApplication.SharedApplication.MainWindow);
        }

        public void AllowCapture()
        {
            WindowCaptureBlocker.AllowCapture(NSApplication.SharedApplication.MainWindow);
        }
    }
}
