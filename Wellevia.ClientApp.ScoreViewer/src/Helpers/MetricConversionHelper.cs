namespace Wellevia.ClientApp.ScoreViewer.Helpers
{
    /// <summary>
    /// Converts metric lengths to screen pixels.
    /// </summary>
    public static class MetricConversionHelper
    {
        private const double CentimetersPerInch = 2.54;

        /// <summary>
        /// 3.1 cm at 160 dpi gives 3.1 / 2.54 * 160, about 195 pixels.
        /// </summary>
        public static double ConvertCentimetersToPixels(double centimeters, double dotsPerInch)
        {
            return centimeters / CentimetersPerInch * dotsPerInch;
        }
    }
}
