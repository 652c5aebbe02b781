using System;
using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Rendering;

namespace Wellevia.ClientApp.ScoreViewer.AnnotationCache
{
    /// <summary>
    /// Carries an undone or redone step through: the pages it changed are stored, and the layer's
    /// strokes are drawn again.
    /// </summary>
    public class AnnotationsCacheProcessor
    {
        private readonly Func<AnnotationCanvas> _annotationCanvas;

        public AnnotationsCacheProcessor(Func<AnnotationCanvas> annotationCanvas)
        {
            _annotationCanvas = annotationCanvas;
        }

        public Task RemovePixels(DrawingLayer layer) => _annotationCanvas()?.PersistChanges() ?? Task.CompletedTask;

        public Task RedoPixels(DrawingLayer layer) => _annotationCanvas()?.PersistChanges() ?? Task.CompletedTask;

        public void UndoStrokePoints(DrawingLayer layer) => _annotationCanvas()?.Render();

        public void RedoStrokePoints(DrawingLayer layer) => _annotationCanvas()?.Render();
    }
}
