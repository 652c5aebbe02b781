using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Models.Symbols;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using Wellevia.ClientApp.ScoreViewer.Utils;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Tools
{
    public partial class MoveTool : ITool
    {
        /// <summary>
        /// Namespaces are written out in full on these fields.
        /// </summary>
        private readonly Wellevia.ClientApp.ScoreViewer.Rendering.IAnnotationManager _annotationManager;
        private readonly Wellevia.ClientApp.ScoreViewer.Infrastructure.IRenderingService _renderingService;
        private readonly Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer.IKdaViewState _kdaViewState;
        /// <summary>
        /// The element being dragged; set and used by the other part of this partial class.
        /// </summary>
        private Wellevia.ClientApp.ScoreViewer.Models.DrawElement _elementToMove;

        public MoveTool(
            Wellevia.ClientApp.ScoreViewer.Rendering.IAnnotationManager annotationManager, 
            Wellevia.ClientApp.ScoreViewer.Infrastructure.IRenderingService renderingService, 
            Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer.IKdaViewState kdaViewState)
        {
            _annotationManager = annotationManager;
            _renderingService = renderingService;
            _kdaViewState = kdaViewState;
        }
    }    
}
