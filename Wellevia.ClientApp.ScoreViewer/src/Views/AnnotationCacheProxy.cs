using System;
using System.Linq;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Rendering;

namespace Wellevia.ClientApp.ScoreViewer.AnnotationCache
{
    /// <summary>
    /// Undo and redo of the annotations of the score page: each step of the history is taken back
    /// or done again, and the layer it changed is handed on (null when there was no step).
    /// </summary>
    public class AnnotationCacheProxy
    {
        private readonly Func<AnnotationCanvas> _annotationCanvas;
        private DrawingLayer _undoneLayer;
        private DrawingLayer _redoneLayer;

        public AnnotationCacheProxy(Func<AnnotationCanvas> annotationCanvas)
        {
            _annotationCanvas = annotationCanvas;
        }

        public DrawingLayer Undo()
        {
            var canvas = _annotationCanvas();
            _undoneLayer = null;
            if (canvas == null || !canvas.History.UndoAvailable)
                return null;
            canvas.History.Undo();
            return _undoneLayer = CurrentLayer(canvas);
        }

        public DrawingLayer Redo()
        {
            var canvas = _annotationCanvas();
            _redoneLayer = null;
            if (canvas == null || !canvas.History.RedoAvailable)
                return null;
            canvas.History.Redo();
            return _redoneLayer = CurrentLayer(canvas);
        }

        /// <summary>
        /// The layer whose strokes the last undo changed.
        /// </summary>
        public DrawingLayer StrokePointsUndo() => _undoneLayer;

        public DrawingLayer StrokePointsRedo() => _redoneLayer;

        private static DrawingLayer CurrentLayer(AnnotationCanvas canvas)
        {
            var layers = canvas.AnnotationManager.Layers;
            return layers.FirstOrDefault(layer => layer.Id == canvas.AnnotationManager.CurrentLayerId)
                   ?? layers.FirstOrDefault(layer => layer.IsCurrent)
                   ?? layers.FirstOrDefault()
                   ?? new DrawingLayer(canvas.AnnotationManager.CurrentLayerId, 0);
        }
    }
}
