using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using SkiaSharp;
using System.Collections.Generic;

namespace Wellevia.ClientApp.ScoreViewer.Tools
{
    public partial class PenTool : ITool
    {
        private readonly IAnnotationManager _annotationManager;
        private readonly IKdaViewState _viewState;

        public PenTool(IAnnotationManager annotationManager, IKdaViewState viewState)
        {
            _annotationManager = annotationManager;
            _viewState = viewState;
        }

        /// <summary>
        /// Last point of each stroke in progress, keyed by touch id: the annotation manager takes
        /// each move as an offset from the previous point.
        /// </summary>
        private readonly Dictionary<long, SKPoint> _lastPoints = new Dictionary<long, SKPoint>();

        /// <summary>
        /// A press on the page starts a stroke, moves extend it, the release ends it as a new
        /// annotation (with undo history) and a cancel drops it.
        /// </summary>
        public void Perform(long actionId, TouchActionEventArgs touchArgs, SKPoint location, SKRect pageBounds)
        {
            switch (touchArgs.Type)
            {
                case TouchActionType.Pressed:
                    if (!pageBounds.Contains(location))
                        return;
                    _lastPoints[actionId] = location;
                    _annotationManager.StartNewPath(actionId, location);
                    break;
                case TouchActionType.Moved:
                    if (!_lastPoints.TryGetValue(actionId, out var last))
                        return;
                    _annotationManager.MoveToPath(actionId, location - last);
                    _lastPoints[actionId] = location;
                    break;
                case TouchActionType.Released:
                    if (!_lastPoints.Remove(actionId))
                        return;
                    _annotationManager.ClosePath(actionId, location);
                    break;
                case TouchActionType.Cancelled:
                    _lastPoints.Remove(actionId);
                    _annotationManager.CancelPath(actionId);
                    break;
            }
        }
    }    
}
