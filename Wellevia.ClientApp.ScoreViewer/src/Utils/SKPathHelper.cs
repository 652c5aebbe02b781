using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using Wellevia.ClientApp.ScoreViewer.Models;

namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    public static class SKPathHelper
    {
        public const float PresetSymbolScaleAngularCoefficient = 0.015f;
        public const float PresetSymbolScaleConstantOffset = 0.05f;
        /// <summary>
        /// A zero-width lookahead, so splitting on it keeps each command letter at the start of its
        /// piece.
        /// </summary>
        const string _commandsPattern = @"(?=[MZLHVCSQTAmzlhvcsqta])";
        /// <summary>
        /// A scale of -1 and a stroke width of 0 act as defaults when not supplied.
        /// </summary>
        public static void DrawPathData(SKSizeI targetDimension, SKCanvas canvas, string pathData, SKColor color, float scale = -1f, float strokeWidth = 0f)
        {
        }

        /// <summary>
        /// Drops the path's last point in place; the points left are joined by lines.
        /// </summary>
        /// <summary>
        /// The elements the closed path (a lasso) touches: those with a point inside it or an
        /// outline crossing it; false when there are none.
        /// </summary>
        public static bool TryGetAnnotations(this SKPath lasso, IEnumerable<DrawElement> drawElements, out IEnumerable<DrawElement> intersected)
        {
            intersected = drawElements.Where(element =>
            {
                if (element.SkPath == null)
                    return false;
                if (element.SkPath.Points.Any(point => lasso.Contains(point.X, point.Y)))
                    return true;
                using var outline = element.SkPath.Op(lasso, SKPathOp.Intersect);
                return outline != null && !outline.IsEmpty;
            }).ToList();
            return intersected.Any();
        }

        public static void RemoveLastPoint(this SKPath path)
        {
            var points = path.Points;
            path.Rewind();
            for (var i = 0; i < points.Length - 1; i++)
            {
                if (i == 0)
                    path.MoveTo(points[i]);
                else
                    path.LineTo(points[i]);
            }
        }
    }
}
