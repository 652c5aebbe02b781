using System;
using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols.Symbols
{
    internal class FreeBracketSymbol : SingleElementDynamicSymbol
    {
        private DynamicSymbolDirection _direction;

        /// <summary>
        /// Not bound to one axis, so stroke width and scale follow the handler while drawing.
        /// </summary>
        public override bool IsSymbolBoundToOneAxis => false;

        public FreeBracketSymbol(Settings settings, Point startPoint) : base(settings, startPoint)
        {
        }

        /// <summary>
        /// A spine at any angle from the start to the control point, with an edge of
        /// BracketEdgeLength (times the scale) at each end, square to the spine on its left-hand
        /// side as drawn: a top-down drag gives [, a bottom-up drag gives ].
        /// </summary>
        protected override Path GetPath()
        {
            var dx = ControlPoint.X - StartPoint.X;
            var dy = ControlPoint.Y - StartPoint.Y;
            var length = (float)Math.Sqrt(dx * dx + dy * dy);
            var edge = length > 0 ? Settings.BracketEdgeLength * Scale / length : 0;

            var path = CreatePath(PathStyle.Stroke);
            path.MoveTo(StartPoint.X + dy * edge, StartPoint.Y - dx * edge);
            path.LineTo(StartPoint);
            path.LineTo(ControlPoint);
            path.LineTo(ControlPoint.X + dy * edge, ControlPoint.Y - dx * edge);

            return path;
        }
    }
}
