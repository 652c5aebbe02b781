using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    /// <summary>
    /// Result of fetching one page for printing; Content applies only when Success is true.
    /// </summary>
    public class PrintPageFetchResult
    {
        public global::KdaViewer.Models.PageModel PageModel { set; get; }
        public byte[] Content { set; get; }
        public bool Success { set; get; }
        /// <summary>
        /// Image of the annotation layers, drawn over the page; null when no layer is printed.
        /// </summary>
        public byte[] DynamicSymbolsImage { set; get; }

        private SKSurface _pageSurface;
        private SKRect _pageBounds;

        /// <summary>
        /// Size of the page image in pixels; empty when Content is no image.
        /// </summary>
        public SKRect PageBounds
        {
            get
            {
                _ = PageSurface;
                return _pageBounds;
            }
        }

        /// <summary>
        /// The page image on white with the layer image over it, made once from Content; null
        /// when Content is no image.
        /// </summary>
        public SKSurface PageSurface => _pageSurface ?? (_pageSurface = CreatePageSurface());

        private SKSurface CreatePageSurface()
        {
            using (var page = Content == null ? null : SKBitmap.Decode(Content))
            {
                if (page == null)
                {
                    return null;
                }

                _pageBounds = SKRect.Create(page.Width, page.Height);
                var surface = SKSurface.Create(new SKImageInfo(page.Width, page.Height));
                surface.Canvas.Clear(SKColors.White);
                surface.Canvas.DrawBitmap(page, 0, 0);
                using (var layer = DynamicSymbolsImage == null ? null : SKBitmap.Decode(DynamicSymbolsImage))
                {
                    if (layer != null)
                    {
                        surface.Canvas.DrawBitmap(layer, _pageBounds);
                    }
                }

                return surface;
            }
        }
    }
}
