using System;
using System.Collections.Generic;
using SkiaSharp;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;

namespace Wellevia.ClientApp.ScoreViewer.Tools
{
    /// <summary>
    /// The tool in use when no annotation tool is: a finger moves the score in the view.
    /// </summary>
    public class FillTool : ITool
    {
        private readonly Func<KdaViewState> _viewState;
        private readonly Action _render;
        private readonly Dictionary<long, SKPoint> _lastPoints = new Dictionary<long, SKPoint>();

        public FillTool(Func<KdaViewState> viewState, Action render)
        {
            _viewState = viewState;
            _render = render;
        }

        /// <summary>
        /// Touches come in page coordinates: the page follows the finger by the moved distance.
        /// </summary>
        public void Perform(long actionId, TouchActionEventArgs touchArgs, SKPoint location, SKRect pageBounds)
        {
            var matrix = _viewState()?.KdaRenderMatrix ?? SKMatrix.Identity;
            Translate(actionId, touchArgs.Type, matrix.MapPoint(location));
        }

        /// <summary>
        /// Moves the score by the finger's move on the canvas (in pixels); true when it moved.
        /// </summary>
        public bool Translate(long id, TouchActionType type, SKPoint point)
        {
            var viewState = _viewState();
            switch (type)
            {
                case TouchActionType.Pressed:
                    _lastPoints[id] = point;
                    return false;
                case TouchActionType.Moved:
                    if (viewState == null || !_lastPoints.TryGetValue(id, out var last))
                        return false;
                    var matrix = viewState.KdaRenderMatrix;
                    matrix.TransX += point.X - last.X;
                    matrix.TransY += point.Y - last.Y;
                    viewState.KdaRenderMatrix = matrix;
                    _lastPoints[id] = point;
                    _render();
                    return true;
                default:
                    _lastPoints.Remove(id);
                    return false;
            }
        }
    }
}
