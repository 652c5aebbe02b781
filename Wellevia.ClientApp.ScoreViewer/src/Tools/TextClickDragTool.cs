using SkiaSharp;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using Wellevia.ClientApp.ScoreViewer.Utils;

namespace Wellevia.ClientApp.ScoreViewer.Tools
{
    /// <summary>
    /// The text tool on the page: a tap (or the end of a drag) sets where the text is written.
    /// </summary>
    public class TextClickDragTool : ITool
    {
        private readonly IDrawElementFactory _drawElementFactory;
        private SKPoint? _pressLocation;

        public TextClickDragTool(IDrawElementFactory drawElementFactory)
        {
            _drawElementFactory = drawElementFactory;
        }

        public void Perform(long actionId, TouchActionEventArgs touchArgs, SKPoint location, SKRect pageBounds)
        {
            switch (touchArgs.Type)
            {
                case TouchActionType.Pressed:
                    _pressLocation = pageBounds.Contains(location) ? location : (SKPoint?)null;
                    break;
                case TouchActionType.Released:
                    if (_pressLocation != null)
                        _drawElementFactory.TextPosition = location;
                    _pressLocation = null;
                    break;
                case TouchActionType.Cancelled:
                    _pressLocation = null;
                    break;
            }
        }

        /// <summary>
        /// Where the text entry is, from the place the text is written; false before one is set.
        /// </summary>
        public bool TryGetTextEntryOffset(out SKPoint offset)
        {
            offset = _drawElementFactory.TextPosition;
            return !offset.IsEmpty;
        }
    }
}
