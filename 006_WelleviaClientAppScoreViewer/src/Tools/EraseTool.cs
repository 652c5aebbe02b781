using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Extensions;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Tools
{
    /// <summary>
    /// Tool that removes an annotation the user touches.
    /// </summary>
    public class EraseTool : ITool
    {
        private readonly IAnnotationManager _annotationManager;
        private readonly IRenderingService _renderingService;
        private readonly IKdaViewState _kdaViewState;

        /// <summary>
        /// Annotation found when the touch starts, kept so the touch end deletes the same element.
        /// </summary>
        private DrawElement _elementToDelete;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EraseTool(IAnnotationManager annotationManager, IRenderingService renderingService, IKdaViewState kdaViewState)
        {
            _annotationManager = annotationManager;
            _renderingService = renderingService;
            _kdaViewState = kdaViewState;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Perform(long actionId, TouchActionEventArgs touchArgs, SKPoint location, SKRect pageBounds)
        {
        }
    }
}
