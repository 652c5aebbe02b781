using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Services.HotSpots
{
    /// <summary>
    /// An area of the score view that navigates: on one page only, or on to the next system on a
    /// double tap.
    /// </summary>
    public class NavigationArea
    {
        public NavigationArea(SKRect bounds, bool singlePageNavigation, bool doubleTapToNextSystem)
        {
            Bounds = bounds;
            SinglePageNavigation = singlePageNavigation;
            DoubleTapToNextSystem = doubleTapToNextSystem;
        }

        public SKRect Bounds { get; }

        public bool SinglePageNavigation { get; }

        public bool DoubleTapToNextSystem { get; }

        public bool Contains(float x, float y) => Bounds.Contains(x, y);
    }
}
