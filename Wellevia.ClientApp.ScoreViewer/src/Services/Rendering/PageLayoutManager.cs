/*
 * Tracks which pages are visible, how they are arranged and which one has focus, for the rendering
 * service to read during each frame. Setting CurrentLayoutMode picks the rows and columns that
 * PagesPerLayout and GetPageOffset use to place pages. UpdateVisiblePageRange replaces the visible
 * page states, which RaycastAndSetFocus hit-tests and ReleasePageData releases. UpdateBounds keeps
 * the last transformation the pages were drawn with, and TryDequeueSurface takes released surfaces
 * from a concurrent queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.Platform.MethodGuards;
using KdaViewer.Models;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Services.Rendering
{
    public class PageLayoutManager : IPageLayoutManager
    {
        /// <summary>
        /// Rows and columns; (0, 0) until CurrentLayoutMode is first set.
        /// </summary>
        public (int rows, int columns) Layout
        {
            get => _rightLayout;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _rightLayout = value;
        }

        public int VisiblePageCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _rightVisiblePagesStates?.Count ?? 0;
        }

        private LayoutMode _currentLayoutMode;
        
        /// <summary>
        /// Index into VisiblePagesStates as it stood when RaycastAndSetFocus last matched a page,
        /// or null when no page has focus.
        /// </summary>
        public int? FocusedPageIndex
        {
            get => _rightFocusedPageIndex;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _rightFocusedPageIndex = value;
        }

        public PageModel FocusedPageModel
        {
            get => _rightFocusedPageModel;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _rightFocusedPageModel = value;
        }

        public IReadOnlyList<PageModelState> VisiblePagesStates
        {
            get => _rightVisiblePagesStates;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _rightVisiblePagesStates = value;
        }

        /// <summary>
        /// The setter updates Layout at once, so the next PagesPerLayout or GetPageOffset call
        /// already uses the new arrangement; the visible states are left untouched.
        /// </summary>
        public LayoutMode CurrentLayoutMode
        {
            get => _currentLayoutMode;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _currentLayoutMode = value;
                // Two pages show side by side, four in a grid of two rows; any other mode one.
                Layout = value == LayoutMode.TwoPages ? (1, 2) : value == LayoutMode.Grid ? (2, 2) : (1, 1);
            }
        }

        /// <summary>
        /// The gap between the pages of a layout, in page units.
        /// </summary>
        private const float PageGap = 16;

        /// <summary>
        /// How many pages the layout shows at once.
        /// </summary>
        public int PagesPerLayout => Math.Max(1, Layout.rows) * Math.Max(1, Layout.columns);

        /// <summary>
        /// Where the page at the index of the layout (row by row) starts, in page units from the
        /// first page's corner.
        /// </summary>
        public SKPoint GetPageOffset(int index, SKSize pageSize)
        {
            // Math.Max turns an unset (0, 0) layout into one column, which keeps the modulo and
            // division below off zero; pages then go down a single column.
            var columns = Math.Max(1, Layout.columns);
            // The column is the index modulo columns and the row is the index divided by columns,
            // each step being a page plus the 16-unit gap: with two columns and 600 by 800 pages,
            // index 3 lands at column 1, row 1, which is (616, 816).
            return new SKPoint(index % columns * (pageSize.Width + PageGap), index / columns * (pageSize.Height + PageGap));
        }

        private (int rows, int columns) _rightLayout;

        private int? _rightFocusedPageIndex;
        private PageModel _rightFocusedPageModel;
        private IReadOnlyList<PageModelState> _rightVisiblePagesStates;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleasePageFocus()
        {
            FocusedPageIndex = null;
            FocusedPageModel = null;
        }

        /// <summary>
        /// Converts the screen point into content coordinates by undoing the matrix's scale and
        /// translation (skew and rotation are not undone), then gives focus to the first visible
        /// page whose TargetRect holds the point and whose data is loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaycastAndSetFocus(SKPoint point, SKMatrix canvasMatrix, SKRect renderRect)
        {
            // Example: point (300, 200) with scale 2 and translation (100, 0) gives (300/2 −
            // 100/2, 200/2 − 0) = (100, 100).
            float transformedX = point.X / canvasMatrix.ScaleX - canvasMatrix.TransX / canvasMatrix.ScaleX;
            float transformedY = point.Y / canvasMatrix.ScaleY - canvasMatrix.TransY / canvasMatrix.ScaleY;

            for (var i = 0; i < _rightVisiblePagesStates.Count; i++)
            {
                PageModelState state = _rightVisiblePagesStates[i];
                var pageRect = state.PageModel.TargetRect;
                // Pages without data cannot take focus, and list order decides between overlapping
                // rects.
                if (pageRect.Contains(transformedX, transformedY) && state.Data != null)
                {
                    _rightFocusedPageIndex = i;
                    _rightFocusedPageModel = state.PageModel;
                    break;
                }

                // Reached for each page that misses, so focus ends cleared when no page matches;
                // with an empty list the loop never runs and the previous focus stays.
                _rightFocusedPageIndex = null;
                _rightFocusedPageModel = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateVisiblePageRange(IList<PageModelState> pages)
        {
            pages.MustNotBeNullOrEmpty(nameof(pages));

            // ToList copies the entries into a new list, so later changes to the caller's list do
            // not alter the visible states.
            _rightVisiblePagesStates = pages.ToList();
        }

        public SKMatrix Transformation { get; private set; } = SKMatrix.Identity;

        /// <summary>
        /// Surfaces let go of, disposed later on the rendering thread.
        /// </summary>
        private readonly ConcurrentQueue<SKSurface> _releasedSurfaces = new ConcurrentQueue<SKSurface>();

        /// <summary>
        /// Only the transformation is stored; MovingViewport rendering reads it back through
        /// Transformation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateBounds(SKRect targetRect, SKMatrix transformation, SKCanvas canvas)
        {
            Transformation = transformation;
        }

        /// <summary>
        /// Returns false with a null surface when the queue is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryDequeueSurface(out SKSurface surface)
        {
            return _releasedSurfaces.TryDequeue(out surface);
        }

        /// <summary>
        /// Calls Release on every visible state in list order; the list itself and the focus are
        /// kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleasePageData()
        {
            for (var i = 0; i < _rightVisiblePagesStates.Count; i++)
            {
                PageModelState state = _rightVisiblePagesStates[i];
                state.Release();
            }
        }
    }
}
