/*
 * Erases drawn annotations under the finger during one touch. Pressed picks the topmost element
 * near the touch on the current layer and shows it selected. Each move onto a different element
 * erases the one held and selects the new one. Released erases the one held, and Cancelled drops
 * it without erasing. _elementToDelete carries the choice from one touch event to the next, so a
 * touch's events must arrive in order. Every erase removes through the annotation manager's
 * history, marks the page to be stored and asks for a redraw.
 */
using System.Runtime.CompilerServices;
using System.Linq;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Tools
{
    public class EraseTool : ITool
    {
        private readonly IAnnotationManager _annotationManager;
        private readonly IRenderingService _renderingService;
        private readonly IKdaViewState _kdaViewState;

        /// <summary>
        /// Annotation found when the touch starts or last crossed, kept so the touch end deletes it.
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
            switch (touchArgs.Type)
            {
                case TouchActionType.Pressed:
                    // Pressing on empty space leaves null here, so a later Released erases
                    // nothing.
                    _elementToDelete = FindElement(location);
                    if (_elementToDelete != null)
                        _renderingService.ShowSelection(_elementToDelete);
                    break;
                case TouchActionType.Moved:
                    // The element the finger passed over stays chosen; passing on to another one
                    // erases the one before, so a drag erases each element it crosses.
                    var element = FindElement(location);
                    // A move over empty space or over the held element changes nothing. When the
                    // press found nothing, Erase(null) returns at once, so the first element
                    // crossed is only selected.
                    if (element != null && element != _elementToDelete)
                    {
                        Erase(_elementToDelete);
                        _elementToDelete = element;
                        _renderingService.ShowSelection(element);
                    }
                    break;
                case TouchActionType.Released:
                    Erase(_elementToDelete);
                    _elementToDelete = null;
                    break;
                case TouchActionType.Cancelled:
                    // A cancel drops the held element without erasing it; elements already erased
                    // by earlier moves stay erased.
                    _elementToDelete = null;
                    _renderingService.HideSelection();
                    break;
            }
        }

        private void Erase(DrawElement element)
        {
            if (element == null)
                return;
            // The null check above lets Moved and Released pass a missing element. The element's
            // own page number, not the page in view, decides which page is marked for storing.
            _annotationManager.RemoveWithHistory(element);
            _annotationManager.RequirePersistanceForPage(element.PageNumber);
            _renderingService.HideSelection();
            _renderingService.RequestRendering();
        }

        /// <summary>
        /// The topmost element of the current layer whose bounds (widened by a finger's margin)
        /// hold the location.
        /// </summary>
        private DrawElement FindElement(SKPoint location)
        {
            // The focused page wins when one is set; otherwise the current page is searched.
            var pageNumber = _kdaViewState.CurrentFocusedPageNumber ?? _kdaViewState.CurrentPage;
            return _annotationManager.GetOrderedAnnotationsFromTheCurrentLayer(pageNumber)?
                .LastOrDefault(element =>
                {
                    if (element.SkPath == null)
                        return false;
                    var bounds = element.SkPath.TightBounds;
                    // Inflating adds 16 on every side: bounds from x 100 to 120 become 84 to 136,
                    // so a touch slightly off a thin stroke still hits it. Elements without a path
                    // are never found.
                    bounds.Inflate(16, 16);
                    return bounds.Contains(location);
                });
        }
    }
}
