using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.Infrastructure;

namespace Wellevia.ClientApp.ScorePlayer.Mac.Helpers
{
    /// <summary>
    /// The screenshot of the score as it is shown.
    /// </summary>
    public static class ScoreScreenshotExtension
    {
        /// <summary>
        /// Captures the window with the score; the capture is kept by the snapshot service until it
        /// is taken again or disposed.
        /// </summary>
        public static Task CreateScreenShot()
        {
            return Mvx.IoCProvider.Resolve<ISnapshotService>().TakeScreenshot();
        }
    }
}
