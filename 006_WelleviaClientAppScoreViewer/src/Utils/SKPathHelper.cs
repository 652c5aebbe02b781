using SkiaSharp;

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
