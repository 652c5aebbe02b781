using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Tools
{
    public partial class PenTool : ITool
    {
        /// <summary>
        /// Behaviour lives in the other part of this partial class; this part holds only the
        /// dependencies.
        /// </summary>
        private readonly IAnnotationManager _annotationManager;
        private readonly IKdaViewState _viewState;

        public PenTool(IAnnotationManager annotationManager, IKdaViewState viewState)
        {
            _annotationManager = annotationManager;
            _viewState = viewState;
        }
    }    
}
