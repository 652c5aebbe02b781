using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols.Symbols
{
    internal class LoudnessSymbol : SingleElementDynamicSymbol
    {
        /// <summary>
        /// Not bound to one axis, so stroke width and scale follow the handler while drawing.
        /// </summary>
        public override bool IsSymbolBoundToOneAxis => false;

        public LoudnessSymbol(Settings settings, Point startPoint) : base(settings, startPoint)
        {
        }

        /// <summary>
        /// A hairpin with its point at the start, opening horizontally towards the control point,
        /// which sets one lip; the other lip mirrors it about the start's Y. Dragged right it is a
        /// crescendo, dragged left a diminuendo.
        /// </summary>
        protected override Path GetPath()
        {
            var path = CreatePath(PathStyle.Stroke);
            path.MoveTo(ControlPoint);
            path.LineTo(StartPoint);
            path.LineTo(ControlPoint.X, 2 * StartPoint.Y - ControlPoint.Y);

            return path;
        }
    }
}
