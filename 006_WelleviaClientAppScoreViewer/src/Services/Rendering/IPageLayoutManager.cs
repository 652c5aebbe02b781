using KdaViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using System.Collections.Generic;

namespace Wellevia.ClientApp.ScoreViewer.Services.Rendering
{
	public interface IPageLayoutManager {
		(int rows, int columns) Layout { get; }
		LayoutMode CurrentLayoutMode { get; set; }
		int VisiblePageCount { get; }
		/// <summary>
		/// Null when no page has focus.
		/// </summary>
		int? FocusedPageIndex { get; }
		PageModel FocusedPageModel { get; }
        IReadOnlyList<PageModelState> VisiblePagesStates { get; }
        void ReleasePageFocus();
        /// <summary>
        /// Replaces the visible set. VisiblePagesStates reflects the list passed in.
        /// </summary>
        void UpdateVisiblePageRange(IList<PageModelState> pages);
        void ReleasePageData();
	}
}
