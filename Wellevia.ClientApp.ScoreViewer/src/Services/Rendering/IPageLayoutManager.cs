using KdaViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using System.Collections.Generic;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Services.Rendering
{
	public interface IPageLayoutManager {
		(int rows, int columns) Layout { get; }
		LayoutMode CurrentLayoutMode { get; set; }
		/// <summary>
		/// How many pages the layout shows at once, and where each starts from the first.
		/// </summary>
		int PagesPerLayout { get; }
		SKPoint GetPageOffset(int index, SKSize pageSize);
		int VisiblePageCount { get; }
		/// <summary>
		/// Null when no page has focus.
		/// </summary>
		int? FocusedPageIndex { get; }
		PageModel FocusedPageModel { get; }
        IReadOnlyList<PageModelState> VisiblePagesStates { get; }
        void ReleasePageFocus();

        /// <summary>
        /// The visible page under the point of the canvas (with the canvas matrix) takes the focus.
        /// </summary>
        void RaycastAndSetFocus(SkiaSharp.SKPoint point, SkiaSharp.SKMatrix canvasMatrix, SkiaSharp.SKRect renderRect);
        /// <summary>
        /// Replaces the visible set. VisiblePagesStates reflects the list passed in.
        /// </summary>
        void UpdateVisiblePageRange(IList<PageModelState> pages);
        void ReleasePageData();

        /// <summary>
        /// The target rectangle and transformation of the last frame laid out.
        /// </summary>
        SKMatrix Transformation { get; }
        void UpdateBounds(SKRect targetRect, SKMatrix transformation, SKCanvas canvas);

        /// <summary>
        /// A surface let go of, to be disposed on the rendering thread.
        /// </summary>
        bool TryDequeueSurface(out SKSurface surface);
	}
}
