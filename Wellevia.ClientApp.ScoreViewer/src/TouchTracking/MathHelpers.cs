using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking
{
    public static class MathHelpers
    {
        /// <summary>
        /// Whether the two points lie further apart than the distance.
        /// </summary>
        public static bool HasMinimalDelta(SKPoint first, SKPoint second, float delta)
        {
            return SKPoint.Distance(first, second) > delta;
        }
    }
}
