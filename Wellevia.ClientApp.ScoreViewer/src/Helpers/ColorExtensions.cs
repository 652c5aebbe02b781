using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Helpers
{
    /// <summary>
    /// Colours given as numbers: 0xBBGGRR (as the score view keeps its accent colour) or
    /// 0xRRGGBB.
    /// </summary>
    public static class ColorExtensions
    {
        /// <summary>
        /// The colour with its red and blue bytes swapped.
        /// </summary>
        public static uint BGRtoRGB(this uint bgr)
        {
            return ((bgr & 0xFF) << 16) | (bgr & 0xFF00) | ((bgr >> 16) & 0xFF);
        }

        public static Color ToColor(this uint rgb)
        {
            return Color.FromRgb((int)((rgb >> 16) & 0xFF), (int)((rgb >> 8) & 0xFF), (int)(rgb & 0xFF));
        }
    }
}
