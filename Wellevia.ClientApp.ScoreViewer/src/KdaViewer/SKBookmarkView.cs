using System.Collections.Generic;
using System.Linq;
using KdaViewer.Models;
using MvvmCross;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;

namespace KdaViewer
{
    /// <summary>
    /// The bookmark layer over one page of a cell: a flag in each bookmark's colour along the
    /// page's top right edge. Its binding context is the page's model.
    /// </summary>
    public class SKBookmarkView : SKCanvasView
    {
        private const float FlagWidth = 16;
        private const float FlagHeight = 28;

        private IList<BookMark> _bookmarks = new List<BookMark>();

        public SKBookmarkView()
        {
            PaintSurface += OnPaintSurface;
        }

        /// <summary>
        /// Draws the bookmarks loaded last again.
        /// </summary>
        public void DrawBookmarkLayer()
        {
            InvalidateSurface();
        }

        /// <summary>
        /// Reads the page's bookmarks from the bookmark manager and draws them.
        /// </summary>
        public void ReloadBookmarks()
        {
            _bookmarks = BindingContext is PageModel page && Mvx.IoCProvider.TryResolve(out IBookmarkManager bookmarkManager)
                ? bookmarkManager.Bookmarks?.Where(bookmark => bookmark.PageNumber == page.PageNumber).ToList() ?? new List<BookMark>()
                : new List<BookMark>();
            DrawBookmarkLayer();
        }

        public void ForceUpdate()
        {
            ReloadBookmarks();
        }

        private void OnPaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            var canvas = e.Surface.Canvas;
            canvas.Clear(SKColors.Transparent);
            using var paint = new SKPaint { Style = SKPaintStyle.Fill, IsAntialias = true };
            for (var i = 0; i < _bookmarks.Count; i++)
            {
                paint.Color = SKColor.TryParse(_bookmarks[i].ColorHex, out var color) ? color : SKColors.Red;
                var right = e.Info.Width - i * (FlagWidth + 4);
                canvas.DrawRect(SKRect.Create(right - FlagWidth, 0, FlagWidth, FlagHeight), paint);
            }
        }
    }
}
