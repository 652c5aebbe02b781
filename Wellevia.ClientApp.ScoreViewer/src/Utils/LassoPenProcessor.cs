/*
 * Splits drawn annotations at a closed lasso outline into the parts inside and outside it, and
 * paints the lasso as a dashed red stroke. A caller stores the finished lasso and its page with
 * SetCompletedLassoPath, then calls ProcessLasso with the page's elements. That finds the elements
 * the lasso touches, cuts each one's points into inside and outside polygons, intersects or
 * subtracts them against the lasso, and publishes the results through InsideDrawElements,
 * OutsideDrawElements and InitialIntersectedDrawElements. PaintLasso reads that state afterwards,
 * and ResetLassoPenProcessor clears the lasso before the next one; strokes still being drawn are
 * kept separately by id.
 */
using KdaViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    partial class LassoPenProcessor : ILassoPenProcessor
    {
        #region fields

        /// <summary>
        /// Strokes of a lasso still being drawn, one per id; a second AddLassoPath with the same id
        /// replaces the first, and a reset empties the dictionary.
        /// </summary>
        private readonly Dictionary<long, SKPath> _inProgressLassoPath;
        private long _pointsProcessed;
        /// <summary>
        /// Zero until SetScoreScale is called, which makes every dash length and the stroke width
        /// below zero as well.
        /// </summary>
        private float _scoreScale;
        /// <summary>
        /// Page the completed lasso belongs to; FindPoint clamps to its width and height, and it is
        /// cleared on reset.
        /// </summary>
        private PageModel _pageData;

        #endregion


        public DrawElement CompletedLassoDrawElement { get; private set; }
        public List<DrawElement> InsideDrawElements { get; private set; }
        public List<DrawElement> OutsideDrawElements { get; private set; }
        public bool LassoProcessed { get; private set; }

        /// <summary>
        /// True from a SetCompletedLassoPath call with a non-null path until
        /// ResetLassoPenProcessor; ProcessLasso does nothing while it is false.
        /// </summary>
        public bool IsLassoPathAvailable => _completedLassoPath != null;

        public List<string> AnnotationIdsToRemove { get; } = new List<string>();

        public bool HasAnythingInside => InsideDrawElements != null && InsideDrawElements.Any();

        /// <summary>
        /// Starts empty, becomes null on reset and is replaced by the touched elements on each
        /// successful ProcessLasso, so readers must allow for null.
        /// </summary>
        public List<DrawElement> InitialIntersectedDrawElements { get; private set; } = new List<DrawElement>();

        /// <summary>
        /// Split pieces per element id, rebuilt from scratch on every CalculateIntersections and
        /// filled by PopulateOutsidePaths and PopulateInsidePaths.
        /// </summary>
        private Dictionary<string, List<SKPath>> _outsidePaths;
        private Dictionary<string, List<SKPath>> _insidePaths;

        private SKPath _completedLassoPath;
        /// <summary>
        /// The dash pattern and stroke width grow with the score scale: at 6.3 the lasso draws 126
        /// on, 63 off, with a phase of 94.5 and a width of 50.4.
        /// </summary>
        float _dashLineLength => _scoreScale * 20f;
        float _dashGapLength => _scoreScale * 10f;
        float _dashPhase => _scoreScale * 15f;
        float _strokeWidth => _scoreScale * 8f;

        private readonly IScreenInfo _screenInfo;

        public LassoPenProcessor()
        {
            _inProgressLassoPath = new Dictionary<long, SKPath>();
            // Resolved once here, so IScreenInfo must be registered in the MvvmCross container
            // before construction; its Scale is the distance under which two points count as the
            // same.
            _screenInfo = Mvx.IoCProvider.Resolve<IScreenInfo>();
        }

        /// <summary>
        /// scoreScale needed to multiply strokes to avoid pixel vision on bigger differences in precisions
        /// </summary>
        /// <param name="scoreScale">The score scale. Used at Google Pixel 2 as 6.3f. With this, strokes with thickness bigger than 0.8f are visible on one scoreCell</param>
        public void SetScoreScale(float scoreScale)
        {
            _scoreScale = scoreScale;
        }

        public void PaintLasso(SKCanvas canvas, IEnumerable<DrawElement> drawElements)
        {
            // The dashed outline shows only before processing; once LassoProcessed is true, only
            // the touched elements are painted.
            if (CompletedLassoDrawElement != null && !LassoProcessed)
            {
                DrawDashedAnimatedLasso(canvas);
            }

            if (InitialIntersectedDrawElements != null && InitialIntersectedDrawElements.Any())
            {
                foreach (var item in InitialIntersectedDrawElements)
                {
                    // Each element is drawn with its own stored path and paint.
                    canvas.DrawPath(item.SkPath, item.SkPaint);
                }
            }
        }

        #region Lasso Processing

        public void SetCompletedLassoPath(SKPath path, PageModel pageData)
        {
            // Must be called before ProcessLasso; both values stay until ResetLassoPenProcessor.
            _completedLassoPath = path;
            _pageData = pageData;
        }

        public void AddLassoPath(SKPath path, long pathId)
        {
            _inProgressLassoPath[pathId] = path;
        }

        public void ResetLassoPenProcessor()
        {
            // InsideDrawElements, OutsideDrawElements and the per-id split dictionaries are not
            // touched here and keep their last values until processing next replaces them.
            _completedLassoPath = null;
            InitialIntersectedDrawElements = null;
            LassoProcessed = false;
            _inProgressLassoPath.Clear();
            _pageData = null;
        }

        public void RemovePathById(long pathId)
        {
            _inProgressLassoPath.Remove(pathId);
        }

        public void ProcessLasso(IEnumerable<DrawElement> drawElements)
        {
            if (IsLassoPathAvailable)
            {
                // Without a completed lasso nothing is recalculated, and earlier results stay as
                // they are.
                CalculateIntersections(drawElements);
            }
        }

        private void CalculateIntersections(IEnumerable<DrawElement> availableDrawElements)
        {
            var outsideAnnotations = new List<DrawElement>();
            var insideAnnotations = new List<DrawElement>();
            // Fresh dictionaries on each run keep pieces from an earlier lasso from mixing with
            // this one.
            _outsidePaths = new Dictionary<string, List<SKPath>>();
            _insidePaths = new Dictionary<string, List<SKPath>>();

            // When no element touches the lasso, the else branch only clears LassoProcessed, and
            // every earlier result stays.
            var tryGetAnnotations = _completedLassoPath.TryGetAnnotations(availableDrawElements, out var intersectedDrawElements);

            if (tryGetAnnotations)
            {
                foreach (var drawElement in availableDrawElements)
                {
                    // Elements are matched to the touched set by Id, so a touched element is split
                    // once for each time it appears in availableDrawElements.
                    if (intersectedDrawElements.Any(item => item.Id == drawElement.Id))
                    {
                        var elementType = drawElement.DrawElementType;
                        var annotation = drawElement.SkPath;
                        CalculateLassoPennedPart(drawElement, elementType, annotation, out var insideKvpItem, out var outsideKvpItem);

                        // A side is kept only with more than one piece. With crossing points,
                        // PopulateInsidePaths adds one piece per breaking-point side, two in all,
                        // so the inside passes; with none it adds a single entry, and the element
                        // is not listed as inside.
                        if (outsideKvpItem.Value != null &&  outsideKvpItem.Value.Count > 1)
                        {
                            _outsidePaths[outsideKvpItem.Key] = outsideKvpItem.Value;
                            outsideAnnotations.Add(drawElement);
                        }

                        if (insideKvpItem.Value != null && insideKvpItem.Value.Count > 1)
                        {
                            _insidePaths[insideKvpItem.Key] = insideKvpItem.Value;
                            insideAnnotations.Add(drawElement);
                        }
                    }
                }

                // Set only on success, so PaintLasso stops drawing the dashed outline once
                // something was found.
                LassoProcessed = true;
                InitialIntersectedDrawElements = intersectedDrawElements.ToList();
                InsideDrawElements = insideAnnotations;
                OutsideDrawElements = outsideAnnotations;
            }
            else
            {
                LassoProcessed = false;
            }
        }

        /// <summary>
        /// The lasso point for a touch: the location, kept within the page the lasso is drawn on.
        /// </summary>
        public SKPoint FindPoint(SKPoint location)
        {
            // Without a page, or with a zero or negative size, the touch passes through unchanged;
            // otherwise each axis is clamped to 0..size, so on an 800 by 600 page (-5, 700)
            // becomes (0, 600).
            if (_pageData == null || _pageData.Width <= 0 || _pageData.Height <= 0)
                return location;
            return new SKPoint(Math.Max(0, Math.Min(_pageData.Width, location.X)), Math.Max(0, Math.Min(_pageData.Height, location.Y)));
        }

        /// <summary>
        /// Splits the element's points at the lasso: those inside it and those outside, with the
        /// points where its outline crosses the lasso's bounds; the pieces on each side are kept
        /// by the element's id.
        /// </summary>
        private void CalculateLassoPennedPart(DrawElement drawElement, DrawElementType elementType, SKPath annotation,
            out KeyValuePair<string, List<SKPath>> insideKvpItem, out KeyValuePair<string, List<SKPath>> outsideKvpItem)
        {
            // A missing path gives no points, so neither Populate call runs.
            var points = annotation?.Points ?? new SKPoint[0];
            // Points are tested against the lasso outline itself, while the crossings below are
            // computed from its bounding rectangle.
            var insidePoints = points.Where(point => _completedLassoPath.Contains(point.X, point.Y)).ToList();
            var outsidePoints = points.Where(point => !_completedLassoPath.Contains(point.X, point.Y)).ToArray();
            var breakingPoints = new Dictionary<PointsArea, List<SKPoint>>
            {
                [PointsArea.Inside] = new List<SKPoint>(),
                [PointsArea.Outside] = new List<SKPoint>()
            };
            var bounds = _completedLassoPath.Bounds;
            // Each side change adds a pair to the list of the side entered: first the crossing,
            // then the previous point. With bounds 0..100 on both axes, a step from (50,50) to
            // (150,50) adds (100,50) and then (50,50) to Outside.
            for (var i = 1; i < points.Length; i++)
            {
                var wasInside = _completedLassoPath.Contains(points[i - 1].X, points[i - 1].Y);
                var isInside = _completedLassoPath.Contains(points[i].X, points[i].Y);
                if (wasInside == isInside)
                    continue;
                // The new point is where the segment meets the lasso's bounds; the existing one is
                // the segment's end on the side it leaves.
                var crossing = new SKPoint(Math.Max(bounds.Left, Math.Min(bounds.Right, points[i].X)), Math.Max(bounds.Top, Math.Min(bounds.Bottom, points[i].Y)));
                breakingPoints[isInside ? PointsArea.Inside : PointsArea.Outside].Add(crossing);
                breakingPoints[isInside ? PointsArea.Inside : PointsArea.Outside].Add(points[i - 1]);
            }

            // Each Populate call runs only for a side that has points, since both read their first
            // point when there are no crossings.
            if (insidePoints.Count > 0)
                PopulateInsidePaths(insidePoints, breakingPoints, drawElement);
            if (outsidePoints.Length > 0)
                PopulateOutsidePaths(outsidePoints, breakingPoints, drawElement);

            // A side that had no points yields a null list here, which CalculateIntersections
            // treats as nothing to keep.
            insideKvpItem = new KeyValuePair<string, List<SKPath>>(drawElement.Id, _insidePaths.TryGetValue(drawElement.Id, out var inside) ? inside : null);
            outsideKvpItem = new KeyValuePair<string, List<SKPath>>(drawElement.Id, _outsidePaths.TryGetValue(drawElement.Id, out var outside) ? outside : null);
        }

        /// <summary>
        /// Whether the lasso holds every one of the points.
        /// </summary>
        private bool Contains(IList<SKPoint> points)
        {
            // An empty list counts as not contained.
            return points.Count > 0 && points.All(point => _completedLassoPath.Contains(point.X, point.Y));
        }

        #endregion

        #region GenerateLassoDrawables

        #region helper methods

        private void ReplaceActualPointsWithResolvedBreakingPoints(
            SKPoint[] insidePoints,
            SKPoint[] outsidePoints,
            Dictionary<PointsArea, List<SKPoint>> breakingPoints)
        {
            // The lists hold [crossing, existing] pairs. For each pair, the first point in either
            // array within the screen-scale distance of the existing point is swapped for the
            // crossing, and a trailing unpaired entry is skipped.
            if (breakingPoints.Any(x => x.Value.Count > 0))
            {
                foreach (var kvp in breakingPoints)
                {

                    for (var i = 0; i < kvp.Value.Count; i += 2)
                    {
                        if (i < kvp.Value.Count - 1)
                        {
                            var breakingPointNew = new SKPoint { X = kvp.Value[i].X, Y = kvp.Value[i].Y };
                            var breakingPointExisting = new SKPoint { X = kvp.Value[i + 1].X, Y = kvp.Value[i + 1].Y };
                            var indexOfInsideActual = insidePoints.IndexOf(breakingPointExisting, new PointComparerWithThreshold(_screenInfo.Scale));
                            if (indexOfInsideActual >= 0)
                            {
                                insidePoints[indexOfInsideActual] = breakingPointNew;
                            }

                            var indexOfOutsideActual = outsidePoints.IndexOf(breakingPointExisting, new PointComparerWithThreshold(_screenInfo.Scale));
                            if (indexOfOutsideActual >= 0)
                            {
                                outsidePoints[indexOfOutsideActual] = breakingPointNew;
                            }
                        }
                    }
                }
            }
        }

        private void PopulateInsidePaths(
            IList<SKPoint> insidePoints,
            Dictionary<PointsArea, List<SKPoint>> breakingPoints,
            DrawElement drawElement)
        {
            var insidePointsList = new List<IList<SKPoint>>();

            // One list per element id, created on first use and held by the dictionary, so the
            // pieces added below land in _insidePaths directly.
            if (!_insidePaths.TryGetValue(drawElement.Id, out var insidePaths))
            {
                insidePaths = new List<SKPath>();
                _insidePaths[drawElement.Id] = insidePaths;
            }

            if (breakingPoints.Any(x => x.Value.Count > 0))
            {
                // Both sides are always present in breakingPoints, so this loop runs twice and
                // adds two pieces; the second pass works on insidePoints as already rewritten by
                // the first.
                foreach (var kvp in breakingPoints)
                {
                    var listForUsingAsOutside = new List<SKPoint>();

                    var poi = drawElement.SkPath.Points;

                    // Leaves out the element's points that lie within one unit on both axes of
                    // some inside point.
                    var breakPointsOutsideActual = poi.Where(point => (!insidePoints.ToList().Exists(x=>Math.Abs(x.X-point.X) < 1 && Math.Abs(x.Y-point.Y)<1))).ToList();
 
                    foreach (var point in breakPointsOutsideActual)
                    {
                        var breakingPoint = new SKPoint { X = point.X, Y = point.Y };

                        // Uses exact equality here, unlike the threshold comparer used further
                        // down.
                        var isDupe = listForUsingAsOutside.Contains(breakingPoint);
                        if (!isDupe)
                            listForUsingAsOutside.Add(breakingPoint);
                    }

                    for (var i = 0; i < kvp.Value.Count; i += 2)
                    {
                        if (i < kvp.Value.Count - 1)
                        {
                            var breakingPointNew = new SKPoint { X = kvp.Value[i].X, Y = kvp.Value[i].Y };
                            var breakingPointExisting = new SKPoint { X = kvp.Value[i + 1].X, Y = kvp.Value[i + 1].Y };
                            // Rewrites the caller's inside list in place, replacing the point that
                            // stepped across with its crossing point.
                            var indexOfOutside = insidePoints.IndexOf(breakingPointExisting, new PointComparerWithThreshold(_screenInfo.Scale));
                            if (indexOfOutside >= 0)
                                insidePoints[indexOfOutside] = breakingPointNew;
                        }
                    }

                    // build the new SKPoints array from the existing points of the old inside path which we found through the lasso pen
                    // plus the breaking new points intringsquely wrapped inside them, as opposed to the original points which were breaking at the bounding rectangle level
                    var elementInside = new SKPath();

                    elementInside.AddPoly(insidePoints.ToArray());

                    var pathInsideFiltered = new List<SKPoint>();
                    // Keeps points strictly inside the lasso's bounding rectangle; points on an
                    // edge, including crossings that were clamped onto it, are excluded.
                    foreach (var point in from point in elementInside.Points let isInRange = _completedLassoPath.Bounds.Right > point.X &&
                                                                                              _completedLassoPath.Bounds.Left < point.X &&
                                                                                              _completedLassoPath.Bounds.Bottom > point.Y &&
                                                                                              _completedLassoPath.Bounds.Top < point.Y where isInRange select point)
                    {
                        pathInsideFiltered.Add(point);
                        var isDupe = listForUsingAsOutside.Contains(point, new PointComparerWithThreshold(_screenInfo.Scale));
                        if (!isDupe)
                        {
                            listForUsingAsOutside.Add(point);
                        }
                    }

                    // Cuts the polygon down to what lies inside the lasso outline itself; this
                    // piece is what gets stored for the element.
                    var insidePart = elementInside.Op(_completedLassoPath, SKPathOp.Intersect);

                    insidePointsList.Add(listForUsingAsOutside.ToList());

                    insidePaths.Add(insidePart);
                }
            }
            else
            {
                // Closes the list by repeating its first point, which also changes the caller's
                // list. All these points passed the lasso test, so Contains holds and an empty
                // path with the lasso's fill type is stored.
                insidePoints.Add(insidePoints[0]);
                insidePaths.Add(!Contains(insidePoints.ToList()) ? null : new SKPath { FillType = _completedLassoPath.FillType });
            }
        }

        private void PopulateOutsidePaths(
            SKPoint[] outsidePoints,
            Dictionary<PointsArea, List<SKPoint>> breakingPoints,
            DrawElement drawElement)
        {
            // Created on first use per id and held by the dictionary, so the piece added below is
            // visible in _outsidePaths.
            if (!_outsidePaths.TryGetValue(drawElement.Id, out var outsidePaths))
            {
                outsidePaths = new List<SKPath>();
                _outsidePaths[drawElement.Id] = outsidePaths;
            }

            // if we have breaking points, it means there are elements which are to be checked and wrapped contursquely to the pen's bounding rectangle
            if (breakingPoints.Any(x => x.Value.Count > 0))
            {
                // iterate through the list of the broken points
                foreach (var kvp in breakingPoints)
                {
                    // Rewrites the outside array in place, replacing each point that stepped
                    // across with its crossing point.
                    for (var i = 0; i < kvp.Value.Count; i += 2)
                    {
                        if (i < kvp.Value.Count - 1)
                        {
                            var breakingPointNew = new SKPoint { X = kvp.Value[i].X, Y = kvp.Value[i].Y };
                            var breakingPointExisting = new SKPoint { X = kvp.Value[i + 1].X, Y = kvp.Value[i + 1].Y };
                            var indexOfOutside = outsidePoints.IndexOf(breakingPointExisting, new PointComparerWithThreshold(_screenInfo.Scale));
                            if (indexOfOutside >= 0)
                                outsidePoints[indexOfOutside] = breakingPointNew;
                        }
                    }
                }

                var elementOutside = new SKPath();
                elementOutside.AddPoly(outsidePoints);


                // Subtracting the lasso leaves only the part of the polygon outside its outline;
                // Op returns a new path, so resetting the source afterwards leaves outsidePart
                // intact.
                var outsidePart = elementOutside.Op(_completedLassoPath, SKPathOp.Difference);

                elementOutside.Reset();


                outsidePaths.Add(outsidePart);
            }
            else
            {
                // These points all failed the lasso test, so Contains is false and a null entry is
                // stored, which still counts as one entry.
                outsidePoints = outsidePoints.Append(outsidePoints[0]).ToArray();
                outsidePaths.Add(!Contains(outsidePoints.ToList()) ? null : new SKPath { FillType = _completedLassoPath.FillType });
            }
        }

        #endregion

        #region Paint Methods

        private void DrawDashedAnimatedLasso(SKCanvas canvas)
        {
            // The dash array holds an on length and then an off length; the phase shifts where the
            // pattern starts along the path.
            var dashedPathEffect = SKPathEffect.CreateDash(
                new[] { _dashLineLength, _dashGapLength },
                _dashPhase);

            // The effect and the paint are both disposed right after the single draw, so neither
            // is kept between frames.
            using (var pathEffect = dashedPathEffect)
            using (var paint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                StrokeCap = SKStrokeCap.Square,
                Color = SKColors.Red,
                StrokeWidth = _strokeWidth,
                PathEffect = pathEffect,
                FilterQuality = SKFilterQuality.Medium
            })
            {
                // CompletedLassoDrawElement must be set; PaintLasso checks this before calling.
                canvas.DrawPath(CompletedLassoDrawElement.SkPath, paint);
            }
        }
        #endregion

        private class RefinedContour
        {
            #region fields

            private SKPath _initialPath;

            private bool _isClosed;

            #endregion

            public SKPath InitialPath
            {
                set => _initialPath = value;
            }

            public SKPoint[] AllPoints
            {
                set { }
            }

            public SKPoint[] InsidePoints
            {
                set { }
            }

            public SKPoint[] OutsidePoints
            {
                set { }
            }

            public bool IsClosed
            {
                set => _isClosed = value;
            }
        }
        #endregion
    }
}
