using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols.Symbols
{
    internal class BracketSymbol : SingleElementDynamicSymbol
    {
        private DynamicSymbolDirection _direction;

        /// <summary>
        /// Not bound to one axis, so stroke width and scale follow the handler while drawing.
        /// </summary>
        public override bool IsSymbolBoundToOneAxis => false;

        public BracketSymbol(Settings settings, Point startPoint) : base(settings, startPoint)
        {
        }

        /// <summary>
        /// The edges point to the side of the start that the pointer is on.
        /// </summary>
        public override void UpdateControlPosition(Point controlPoint)
        {
            base.UpdateControlPosition(controlPoint);

            _direction = controlPoint.X < StartPoint.X ? DynamicSymbolDirection.Left : DynamicSymbolDirection.Right;
        }

        /// <summary>
        /// A vertical spine at the start's X, from the start's Y to the control point's Y, with an
        /// edge of BracketEdgeLength (times the scale) at each end.
        /// </summary>
        protected override Path GetPath()
        {
            var edge = Settings.BracketEdgeLength * Scale;
            if (_direction == DynamicSymbolDirection.Left)
            {
                edge = -edge;
            }

            var path = CreatePath(PathStyle.Stroke);
            path.MoveTo(StartPoint.X + edge, StartPoint.Y);
            path.LineTo(StartPoint);
            path.LineTo(StartPoint.X, ControlPoint.Y);
            path.LineTo(StartPoint.X + edge, ControlPoint.Y);

            return path;
        }
    }
}
