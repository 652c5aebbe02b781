using System;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Services.HotSpots
{
    /// <summary>
    /// An area of the page on the canvas that reacts to a tap.
    /// </summary>
    public class HotSpot
    {
        public HotSpot(int pageNumber, SKRect bounds)
        {
            PageNumber = pageNumber;
            Bounds = bounds;
        }

        public int PageNumber { get; }

        public SKRect Bounds { get; }

        public event EventHandler Activated;

        public void Tapped(double x, double y)
        {
            if (Bounds.Contains((float)x, (float)y))
                Activated?.Invoke(this, EventArgs.Empty);
        }
    }
}
