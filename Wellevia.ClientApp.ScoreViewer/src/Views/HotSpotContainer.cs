using System.Collections.Generic;
using KdaViewer.Models;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Services.HotSpots
{
    /// <summary>
    /// The hot spots of the pages shown, one for each page, where it lies on the canvas.
    /// </summary>
    public class HotSpotContainer
    {
        private readonly List<HotSpot> _containers = new List<HotSpot>();

        public static HotSpotContainer Singleton { get; } = new HotSpotContainer();

        public IReadOnlyList<HotSpot> Containers => _containers;

        public void Add(PageModel page, SKMatrix matrix)
        {
            _containers.RemoveAll(spot => spot.PageNumber == page.PageNumber);
            _containers.Add(new HotSpot(page.PageNumber, matrix.MapRect(SKRect.Create(page.Width, page.Height))));
        }
    }
}
