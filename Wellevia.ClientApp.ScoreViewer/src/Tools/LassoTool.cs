/*
 * Drives the lasso: drawing a selection outline, selecting the annotations inside it, and moving,
 * scaling and deleting that selection with undo history. Perform routes every touch to
 * PerformLasso. A press starts a new outline only when the host has none; otherwise drags move the
 * current selection. Releasing an outline runs ProcessLassoSelection, which fills
 * _processedLassoInsideDrawElements. Later moves, scales and deletes act on that list. At release
 * the move flags decide which history items are registered, and ResetLasso clears the flags and
 * marks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using Wellevia.ClientApp.ScoreViewer.UndoRedo;
using Wellevia.ClientApp.ScoreViewer.Utils;
using SkiaSharp;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Tools
{
    public class LassoTool : ITool
    {
        private readonly IAnnotationManager _annotationManager;
        private readonly IScoreContext _scoreContext;
        private readonly LassoPenProcessor _lassoPenProcessor;
        private readonly IRenderingService _renderingService;
        private readonly IKdaViewState _viewState;
        private readonly ILassoHost _lassoHost;
        private readonly ScoreHistory _scoreHistory;
        private readonly IScreenInfo _screenInfo;

        /// <summary>
        /// Elements chosen by the last ProcessLassoSelection; null until the first selection.
        /// ResetLasso clears their IsInLasso marks but keeps the list.
        /// </summary>
        private List<DrawElement> _processedLassoInsideDrawElements;
        private IDrawElementFactory _drawElementFactory;

        /// <summary>
        /// Set by the first move of a gesture while the host's Rotate is 0. At release it causes a
        /// LassoMoveScoreHistoryItem to be registered, then it is cleared.
        /// </summary>
        private bool _moveHistoryItemCreated;
        /// <summary>
        /// Set by the first move of a gesture while Rotate is not 0. At release it causes a
        /// LassoScaleRotateScoreHistoryItem to be registered, then it is cleared.
        /// </summary>
        private bool _scaleRotateHistoryItemCreated;
        /// <summary>
        /// True while the finger draws the lasso outline rather than dragging an existing
        /// selection.
        /// </summary>
        private bool _lassoPenInitiated;
        private SKPoint _lastLassoLocation;
        /// <summary>
        /// Sum of move deltas in the current gesture: moves of (5,0) and (3,-2) give (8,-2). It is
        /// recorded in the move history item at release.
        /// </summary>
        private SKPoint _lassoMoved;


        /// <summary>
        /// A base margin of 50 scaled by the screen info for table layout.
        /// </summary>
        public double LassoTooltipMargin => _screenInfo.ScaleValue(50, ScaleType.ForTable);

        internal LassoTool(
            IAnnotationManager annotationManager,
            IScoreContext scoreContext,
            IRenderingService renderingService,
            LassoPenProcessor lassoPenProcessor,
            ScoreHistory scoreHistory,
            IKdaViewState viewState,
            ILassoHost lassoHost,
            IScreenInfo screenInfo,
            IDrawElementFactory drawElementFactory)
        {
            _annotationManager = annotationManager;
            _scoreContext = scoreContext;
            _renderingService = renderingService;
            _lassoPenProcessor = lassoPenProcessor;
            _viewState = viewState;
            _lassoHost = lassoHost;
            _scoreHistory = scoreHistory;
            _screenInfo = screenInfo;
            _drawElementFactory = drawElementFactory;
        }

        public bool LassoDrawElementsCreated { get; private set; }
        public bool IsLassoInitiated => _lassoHost.IsInited;

        public void Perform(long actionId, TouchActionEventArgs touchArgs, SKPoint location, SKRect pageBounds)
        {
            PerformLasso(touchArgs, location, pageBounds);
        }

        private void PerformLasso(TouchActionEventArgs args, SKPoint location, SKRect pageBounds)
        {
            switch (args.Type)
            {
                case TouchActionType.Pressed:
                    // Drawing mode starts only when the host has no lasso yet. With one in place,
                    // the press begins a drag of the selection.
                    _lassoPenInitiated = !IsLassoInitiated;
                    _lastLassoLocation = location;
                    _lassoMoved = SKPoint.Empty;
                    // The raw location goes through the lasso pen processor before the host
                    // receives it.
                    var lassoLocation = _lassoPenProcessor.FindPoint(location);
                    _lassoHost.Tap(lassoLocation);
                    break;
                case TouchActionType.Moved:
                    {
                        if (_lassoPenInitiated)
                        {
                            lassoLocation = _lassoPenProcessor.FindPoint(location);
                            _lassoHost.Draw(lassoLocation);
                        }
                        else
                            PerformLassoMove(args, location, pageBounds);
                        break;
                    }
                case TouchActionType.Released:
                    if (_lassoPenInitiated)
                    {
                        lassoLocation = _lassoPenProcessor.FindPoint(location);
                        _lassoHost.Draw(lassoLocation);
                        // The release point is drawn first, so the selection uses the outline
                        // including its final segment.
                        ProcessLassoSelection();
                        _lassoPenInitiated = false;
                    }
                    else
                    {
                        // The selection follows the finger to where it is lifted.
                        if (location != _lastLassoLocation)
                            PerformLassoMove(args, location, pageBounds);
                        // One entry is kept per element Id (the first one) and stored with the
                        // total offset of the gesture.
                        if (_moveHistoryItemCreated)
                        {
                            _scoreHistory.RegisterItem(
                                new LassoMoveScoreHistoryItem(
                                    null,
                                    _processedLassoInsideDrawElements.GroupBy(element => element.Id).ToDictionary(group => group.Key, group => group.First()), _lassoMoved
                                )
                            );
                            _moveHistoryItemCreated = false;
                        }
                        if (_scaleRotateHistoryItemCreated)
                        {
                            _scoreHistory.RegisterItem(
                                new LassoScaleRotateScoreHistoryItem(
                                    _processedLassoInsideDrawElements,
                                    _drawElementFactory
                                )
                            );
                            _scaleRotateHistoryItemCreated = false;
                        }
                    }
                    break;
                case TouchActionType.Cancelled:
                    ResetLasso();
                    break;
                // The factor is 1 + ScaleDelta × MouseScaleFactor, so a delta of 0 gives 1 and
                // leaves the selection unchanged. PerformLassoScale ignores factors of 0 or less.
                case TouchActionType.MouseScaleUp:
                case TouchActionType.MouseScaleDown:
                    PerformLassoScale(1 + args.ScaleDelta * TouchTracking.Transforms.TouchManipulationProcessor.MouseScaleFactor);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves the selection by the distance from the last touch point. On the first move of a
        /// gesture with a selection, it registers a LassoInitialScoreHistoryItem holding deep
        /// clones of the in-lasso elements as they were before the move. Later moves skip that
        /// because a flag is already set.
        /// </summary>
        private void PerformLassoMove(TouchActionEventArgs args, SKPoint location, SKRect pageBounds)
        {
            if (_lassoHost.SelectedCount != 0 && !_moveHistoryItemCreated && !_scaleRotateHistoryItemCreated)
            {
                var childMatrix = _annotationManager.DrawElements.ToList()
                .Where(x => x.IsInLasso)
                .Select(x => x.DeepClone())
                .ToList();
                _scoreHistory.RegisterItem(new LassoInitialScoreHistoryItem(childMatrix, _drawElementFactory));
            }
            if (_lassoHost.SelectedCount != 0)
            {
                // Once set, a flag stays set until release or reset; Rotate only decides which
                // flag the first move sets.
                _moveHistoryItemCreated = _moveHistoryItemCreated || (_lassoHost.Rotate == 0);
                _scaleRotateHistoryItemCreated = _scaleRotateHistoryItemCreated || (_lassoHost.Rotate != 0);

                // The selection follows the finger; the whole move is recorded at release.
                var delta = location - _lastLassoLocation;
                _lassoMoved += delta;
                foreach (var drawElement in _processedLassoInsideDrawElements)
                {
                    // Paths that are null are skipped. Each element's page is still marked for
                    // saving.
                    drawElement.SkPath?.Offset(delta);
                    _annotationManager.RequirePersistanceForPage(drawElement.PageNumber);
                }
                _renderingService.RequestRendering();
            }
            // Updated even with nothing selected, so the next delta is measured from the current
            // point.
            _lastLassoLocation = location;
        }

        /// <summary>
        /// The magnification over a selection scales it around its centre, as one step of the
        /// history.
        /// </summary>
        private void PerformLassoScale(float factor)
        {
            // Skips scaling when nothing was processed, nothing is selected or the factor is not
            // positive, because a factor of 0 or less would collapse or flip the shapes.
            if (_processedLassoInsideDrawElements == null || _lassoHost.SelectedCount == 0 || factor <= 0)
                return;
            // Bounds (0,0,10,10) and (20,0,30,10) union to (0,0,30,10), centre (15,5). A factor of
            // 2 then scales every element around (15,5).
            var bounds = _processedLassoInsideDrawElements.Select(element => element.Bounds).Aggregate((all, one) => SKRect.Union(all, one));
            _scoreHistory.RegisterItem(new LassoScaleRotateScoreHistoryItem(null, _processedLassoInsideDrawElements,
                SKMatrix.CreateScale(factor, factor, bounds.MidX, bounds.MidY)), true);
            _renderingService.RequestRendering();
        }

        /// <summary>
        /// Selects every annotation except tap symbols that lies in the host's filled lasso area.
        /// It passes the count to the host and marks and refreshes each chosen element. LassoActive
        /// is set only when something was selected.
        /// </summary>
        private void ProcessLassoSelection()
        {
            IReadOnlyList<SKPoint> filledLassoPoints = _lassoHost.FilledPoints;
            IEnumerable<DrawElement> lassoInsideDrawElements = _annotationManager.DrawElements
                //dynamic symbols can't be in a lasso
                .Where(drawElement =>
                drawElement.DrawElementType != DrawElementType.TapSymbol)
                .Where(
                    drawElement => drawElement
                        .IsLassoPointInside(filledLassoPoints)); //extra filtering for filled lasso area

            _processedLassoInsideDrawElements = lassoInsideDrawElements.ToList();

            _lassoHost.Selected = (byte)_processedLassoInsideDrawElements.Count;
            if (_processedLassoInsideDrawElements.Count > 0)
            {
                _viewState.LassoActive = true;

                foreach (DrawElement drawElement in _processedLassoInsideDrawElements)
                {
                    drawElement.IsInLasso = true;
                    _annotationManager.RefreshPath(drawElement);
                }
            }
        }

        /// <summary>
        /// Removes each selected element, then registers one history item whose two delegates
        /// remove and re-add that same list. It then resets the lasso. Nothing happens when there
        /// is no selection.
        /// </summary>
        public void DeleteLassoSelection()
        {
            List<DrawElement> elementsToDelete = _processedLassoInsideDrawElements;
            if (elementsToDelete == null || elementsToDelete.Count == 0)
            {
                return;
            }

            foreach (DrawElement drawElement in elementsToDelete)
            {
                _annotationManager.Remove(drawElement);
            }

            _scoreHistory.RegisterItem(new LassoDeleteScoreHistory(() => elementsToDelete.ForEach(_annotationManager.Remove), () => elementsToDelete.ForEach(_annotationManager.Add)));

            ResetLasso();
        }

        /// <summary>
        /// Returns all gesture flags to false, deselects the host, resets the pen processor and
        /// clears IsInLasso on the last selection. The releaseFocus argument is not read.
        /// </summary>
        public void ResetLasso(bool releaseFocus = false)
        {
            _lassoPenInitiated = false;
            _moveHistoryItemCreated = false;
            _scaleRotateHistoryItemCreated = false;
            _viewState.LassoActive = false;
            _lassoHost.Deselect();
            _lassoPenProcessor?.ResetLassoPenProcessor();
            _processedLassoInsideDrawElements?.ForEach(x => x.IsInLasso = false);
            LassoDrawElementsCreated = false;
        }


        /// <summary>
        /// The rendering service's completion callback runs after the delete, even when nothing was
        /// selected.
        /// </summary>
        internal void LassoDelete_Tapped(object sender, EventArgs e)
        {
            DeleteLassoSelection();
            _renderingService.LassoOperationCompleted?.Invoke();
        }



        #region Tooltip


        /// <summary>
        /// The flags end as PositionProportional, so the tooltip's position values are read as
        /// proportions of its AbsoluteLayout.
        /// </summary>
        public void PositionLassoTooltip()
        {
            AbsoluteLayout.SetLayoutFlags(_lassoHost.TooltipBase, AbsoluteLayoutFlags.None);

            AbsoluteLayout.SetLayoutFlags(_lassoHost.TooltipBase, AbsoluteLayoutFlags.PositionProportional);
        }

        /// <summary>
        /// Shifts the tooltip by multiples of its own size: x = 0.5 moves it right by half its
        /// width.
        /// </summary>
        private void TranslateLassoTooltip(float x, float y)
        {
            _lassoHost.TooltipX += _lassoHost.TooltipWidth * x;
            _lassoHost.TooltipY += _lassoHost.TooltipHeight * y;
        }

        /// <summary>
        /// Only ScaleX, SkewX and TransX of the matrix reach the host.
        /// </summary>
        public void SetMatrixToLassoArea(SKMatrix transformationMatrix)
        {
            _lassoHost?.Set(transformationMatrix.ScaleX, transformationMatrix.SkewX, transformationMatrix.TransX);
        }

        public void FinishRotation()
        {
        }

        #endregion
    }
}
