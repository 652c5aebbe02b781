/*
 * Straight stroke from the start point to the control point.
 */
using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols.Symbols
{
    internal class LineSymbol : SingleElementDynamicSymbol
    {
        /// <summary>
        /// Because this is true, the handler does not forward stroke width or scale changes to it
        /// while drawing.
        /// </summary>
        public override bool IsSymbolBoundToOneAxis => true;

        public LineSymbol(Settings settings, Point startPoint) : base(settings, startPoint)
        {
        }

        protected override Path GetPath()
        {
            var path = CreatePath(PathStyle.Stroke);
            path.MoveTo(StartPoint);
            path.LineTo(ControlPoint);

            return path;
        }
    }
}
