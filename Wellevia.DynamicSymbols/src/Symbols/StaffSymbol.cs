using System.Collections.Generic;
using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols.Symbols
{
    internal class StaffSymbol : DynamicSymbol
    {
        /// <summary>
        /// Bound to one axis and not a single-element symbol, so it never receives a scale.
        /// </summary>
        public override bool IsSymbolBoundToOneAxis => true;

        private const int LineCount = 5;

        public StaffSymbol(Settings settings, Point startPoint) : base(settings, startPoint)
        {
        }

        /// <summary>
        /// Five lines, one path each, from the start's X to the control point's X, spaced evenly
        /// from the start's Y down (or up) to the control point's Y.
        /// </summary>
        public override IEnumerable<Path> GetPaths()
        {
            var gap = (ControlPoint.Y - StartPoint.Y) / (LineCount - 1);

            for (var i = 0; i < LineCount; i++)
            {
                var y = StartPoint.Y + gap * i;

                var path = CreatePath(PathStyle.Stroke);
                path.MoveTo(StartPoint.X, y);
                path.LineTo(ControlPoint.X, y);

                yield return path;
            }
        }
    }
}
