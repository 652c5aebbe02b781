using System;
using KdaViewer;
using SkiaSharp;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The highlight rectangle of the score page: in finger tap mode a tap places a rectangle on
    /// the page that the multi purpose tool works on; it also knows whether the view can turn a
    /// page back or on.
    /// </summary>
    public class HighlightRectHelper
    {
        /// <summary>
        /// Half the side of the rectangle placed by a tap, in page units.
        /// </summary>
        private const float HalfRectSize = 60f;

        private readonly Func<KdaView> _kdaView;

        public HighlightRectHelper(Func<KdaView> kdaView)
        {
            _kdaView = kdaView;
        }

        public bool FingerTapMode { get; set; }

        public bool IsDragging { get; set; }

        public bool HidingRect { get; set; }

        public bool ShouldResizeDraggedImage { get; set; }

        public bool ShouldHideHighlightCanvas { get; set; }

        public bool IsSelectionRectVisible { get; set; }

        public bool IsResizeHandleVisible { get; private set; }

        /// <summary>
        /// The tool the rectangle is given to.
        /// </summary>
        public MultiPurposeToolBinding Parent { get; set; }

        /// <summary>
        /// The overlay that dims the score around the rectangle.
        /// </summary>
        public View TintedOverlayView { get; } = new BoxView { IsVisible = false };

        /// <summary>
        /// The rectangle, in page units.
        /// </summary>
        public SKRect SelectionRect { get; private set; }

        public bool CanSelectPrevPage() => (_kdaView()?.ViewState?.PageCurrent ?? 1) > 1;

        public bool CanSelectNextPage()
        {
            var view = _kdaView();
            return view?.ViewState != null && view.ViewState.PageCurrent < view.PageCount;
        }

        /// <summary>
        /// The rectangle is placed around the page point.
        /// </summary>
        public void UpdateSelectionRectPositionForPoint(AnnotationCanvas canvas, SKPoint pointInPage)
        {
            if (IsSelectionRectVisibleForPoint(pointInPage.X, pointInPage.Y))
                return;
            SetRect(pointInPage);
        }

        /// <summary>
        /// The rectangle is placed around the canvas point.
        /// </summary>
        public void SetPosition(AnnotationCanvas canvas, SKPoint point)
        {
            SetRect(canvas.GetLocationInCanvas(point));
        }

        public bool IsSelectionRectVisibleForPoint(float x, float y) => IsSelectionRectVisible && SelectionRect.Contains(x, y);

        public void ShowResizeHandle() => IsResizeHandleVisible = true;

        public void PositionHandles() => IsResizeHandleVisible = IsSelectionRectVisible;

        private void SetRect(SKPoint center)
        {
            SelectionRect = new SKRect(center.X - HalfRectSize, center.Y - HalfRectSize, center.X + HalfRectSize, center.Y + HalfRectSize);
            IsSelectionRectVisible = true;
            TintedOverlayView.IsVisible = !ShouldHideHighlightCanvas;
        }
    }
}
