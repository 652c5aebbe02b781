using System;
using SkiaSharp;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The text tool of the score page: the entry the text is typed in, where on the page it goes
    /// (its anchor), its size and colour, and the text element it leaves when it is finished.
    /// </summary>
    public class TextTool
    {
        private readonly Func<AnnotationCanvas> _annotationCanvas;
        private SKPoint? _anchor;
        private SKPoint _textOffset;
        private Color _color = Color.Black;
        private Thickness _visiblePageBorder;
        private Point _pageCenter;

        public TextTool(TextEntry textEntry, Func<AnnotationCanvas> annotationCanvas)
        {
            TextEntry = textEntry;
            _annotationCanvas = annotationCanvas;
        }

        public TextEntry TextEntry { get; }

        /// <summary>
        /// Where on the page the text goes.
        /// </summary>
        public SKPoint Anchor
        {
            get => _anchor ?? SKPoint.Empty;
            set => _anchor = value;
        }

        public bool AnchorIsValid => _anchor.HasValue;

        /// <summary>
        /// The text is written at the place given (on the page): it is kept as its offset from the
        /// anchor, so it follows the entry when the entry is moved.
        /// </summary>
        public void WriteTextOffset(SKPoint offset) => _textOffset = offset - Anchor;

        public void ResizeText(double size) => TextEntry.TextSize = size;

        public void ChangeColor(Color color)
        {
            _color = color;
            TextEntry.TextColor = color;
        }

        public void SetVisibleScorePageBorder(double top, double right, double bottom, double left) => _visiblePageBorder = new Thickness(left, top, right, bottom);

        public void SetPageCenterCoordinates(double x, double y) => _pageCenter = new Point(x, y);

        /// <summary>
        /// The entry is shown at the point (or moved there), kept within the visible page when
        /// truncateIfOutside.
        /// </summary>
        public void CreateOrMoveTextEntry(double x, double y, bool truncateIfOutside)
        {
            if (truncateIfOutside)
            {
                x = Math.Max(_visiblePageBorder.Left, Math.Min(_visiblePageBorder.Right, x));
                y = Math.Max(_visiblePageBorder.Top, Math.Min(_visiblePageBorder.Bottom, y));
            }
            TextEntry.TranslationX = x;
            TextEntry.TranslationY = y;
            TextEntry.IsVisible = true;
            TextEntry.IsEditingMode = true;
        }

        public void MoveTextEntry() => CreateOrMoveTextEntry(TextEntry.TranslationX, TextEntry.TranslationY, false);

        public void EqualizeTextEntryCoordinates()
        {
            TextEntry.TranslationX = Math.Round(TextEntry.TranslationX);
            TextEntry.TranslationY = Math.Round(TextEntry.TranslationY);
        }

        /// <summary>
        /// The typed text becomes a text element at the anchor, with undo history.
        /// </summary>
        public void FinishedTextEntry()
        {
            var canvas = _annotationCanvas();
            if (!TextEntry.IsNil && AnchorIsValid && canvas != null)
            {
                canvas.DrawElementFactory.TextPosition = Anchor + _textOffset;
                var color = new SKColor((byte)(_color.R * 255), (byte)(_color.G * 255), (byte)(_color.B * 255));
                var element = canvas.DrawElementFactory.CreateTextElement(TextEntry.Text, TextEntry.Text, color, TextEntry.TextSize > 0 ? TextEntry.TextSize : 24, 255);
                element.LayerId = canvas.AnnotationManager.CurrentLayerId;
                canvas.AnnotationManager.AddWithHistory(element);
                canvas.DrawElementFactory.ResetText();
                canvas.Render();
            }
            TextEntry.Commit();
            TextEntry.IsEditingMode = false;
            TextEntry.IsVisible = false;
            _anchor = null;
        }

        /// <summary>
        /// Moves the score when the text lies outside the view, so it can be read as it is typed.
        /// </summary>
        public void ScrollTextAreaIntoViewIfNecessary(ScrollHandleTextDraw scrollHandle)
        {
            var y = (float)TextEntry.TranslationY;
            if (y > _visiblePageBorder.Bottom)
                scrollHandle.TranslateCanvas3D?.Invoke(0, (float)(_visiblePageBorder.Bottom - y));
            else
                scrollHandle.ReleaseTranslateCanvasSpecifier?.Invoke();
        }

        public void OnResizeHandlePanned(PanUpdatedEventArgs e)
        {
            if (e.StatusType == GestureStatus.Running)
                TextEntry.WidthRequest = Math.Max(20, TextEntry.Width + e.TotalX);
        }

        public void OnMoveHandlePanned(PanUpdatedEventArgs e)
        {
            if (e.StatusType == GestureStatus.Running)
            {
                TextEntry.TranslationX += e.TotalX;
                TextEntry.TranslationY += e.TotalY;
            }
        }

        public void OnMoveHandleGestureEnded()
        {
            EqualizeTextEntryCoordinates();
            _anchor = _annotationCanvas()?.GetLocationInCanvas(new SKPoint((float)TextEntry.TranslationX, (float)TextEntry.TranslationY));
        }

        /// <summary>
        /// The handles of the entry follow it; the entry shows them while it is edited.
        /// </summary>
        public void PositionTextHandles()
        {
            PositionResizeHandleHorizontally();
            PositionResizeHandleVertically();
            PositionMoveHandle();
            PositionTextRemoveHandle();
        }

        public void PositionResizeHandleHorizontally() => TextEntry.AnchorX = 1;

        public void PositionResizeHandleVertically() => TextEntry.AnchorY = 1;

        public void PositionMoveHandle() => TextEntry.AnchorX = 0;

        public void PositionTextRemoveHandle() => TextEntry.AnchorY = 0;
    }
}
