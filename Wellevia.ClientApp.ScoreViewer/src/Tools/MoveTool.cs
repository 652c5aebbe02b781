/*
 * Lets a touch gesture drag one annotation of the focused page's current layer. Perform keeps the
 * picked element, the press point and the last point between calls. During the drag the element's
 * path is shifted directly as a preview; on release that preview is undone and the whole
 * press-to-release delta goes once through the annotation manager's Move, which is also told the
 * page needs saving. A cancel only undoes the preview, and events arriving with no element picked
 * are ignored.
 */
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using Wellevia.ClientApp.ScoreViewer.Utils;
using SkiaSharp;
using System.Linq;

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
        /// The element being dragged.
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

        private SKPoint _pressLocation;
        private SKPoint _lastLocation;

        /// <summary>
        /// A press picks the topmost element of the current layer under the finger, moves drag it,
        /// and the release moves it for good (with undo history); a cancel puts it back.
        /// </summary>
        public void Perform(long actionId, TouchActionEventArgs touchArgs, SKPoint location, SKRect pageBounds)
        {
            switch (touchArgs.Type)
            {
                case TouchActionType.Pressed:
                    // The focused page wins; the current page is used only when no page is
                    // focused.
                    var pageNumber = _kdaViewState.CurrentFocusedPageNumber ?? _kdaViewState.CurrentPage;
                    // LastOrDefault takes the last match in the ordered list, elements without a
                    // path are skipped, and a null list leaves nothing picked.
                    _elementToMove = _annotationManager.GetOrderedAnnotationsFromTheCurrentLayer(pageNumber)
                        ?.LastOrDefault(element => element.SkPath != null && Inflated(element.SkPath.TightBounds).Contains(location));
                    if (_elementToMove == null)
                        return;
                    // Both points start at the press, so the first Moved offset is measured from
                    // it.
                    _pressLocation = _lastLocation = location;
                    _renderingService.ShowSelection(_elementToMove);
                    break;
                case TouchActionType.Moved:
                    if (_elementToMove == null)
                        return;
                    // The path follows the finger; the move is recorded on release.
                    _elementToMove.SkPath.Offset(location - _lastLocation);
                    _lastLocation = location;
                    _renderingService.RequestRendering();
                    break;
                case TouchActionType.Released:
                    if (_elementToMove == null)
                        return;
                    // Example: press at (10,10), last Moved at (40,25), release at (42,26): the
                    // path is shifted back by (-30,-15), then Move gets (32,16).
                    var delta = location - _pressLocation;
                    // Returns the path to where it was pressed, so Move applies the full delta
                    // once instead of on top of the preview.
                    _elementToMove.SkPath.Offset(_pressLocation - _lastLocation);
                    _annotationManager.Move(_elementToMove, delta);
                    _annotationManager.RequirePersistanceForPage(_elementToMove.PageNumber);
                    _renderingService.HideSelection();
                    // Clearing the element ends the gesture; further events do nothing until the
                    // next press.
                    _elementToMove = null;
                    _renderingService.RequestRendering();
                    break;
                case TouchActionType.Cancelled:
                    if (_elementToMove == null)
                        return;
                    // Puts the path back where it was pressed without calling Move.
                    _elementToMove.SkPath.Offset(_pressLocation - _lastLocation);
                    _renderingService.HideSelection();
                    _elementToMove = null;
                    _renderingService.RequestRendering();
                    break;
            }
        }

        private static SKRect Inflated(SKRect bounds)
        {
            // SKRect is a struct, so only this copy grows: 16 on every side, making it 32 wider
            // and 32 taller, so a touch just outside the path still hits.
            bounds.Inflate(16, 16);
            return bounds;
        }
    }    
}
