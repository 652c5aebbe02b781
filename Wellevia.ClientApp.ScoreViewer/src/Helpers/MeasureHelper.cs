using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Helpers
{
    /// <summary>
    /// Resolution of the screen the viewer runs on.
    /// </summary>
    public static class MeasureHelper
    {
        /// <summary>
        /// Dots per inch of a screen at scale 1.
        /// </summary>
        private const double BaseDpi = 160;

        public static double VerticalResolutionInDpi => BaseDpi * Device.Info.ScalingFactor;
    }
}
