using System;
using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols.Symbols
{
    /// <summary>
    /// Bound to one axis, so stroke width and scale changes made mid-drag are ignored.
    /// </summary>
    internal class ArrowSymbol : SingleElementDynamicSymbol
    {
        public override bool IsSymbolBoundToOneAxis => true;

        public ArrowSymbol(Settings settings, Point startPoint) : base(settings, startPoint)
        {
        }

        /// <summary>
        /// A shaft from the start to the tip at the control point, and an open head: two barbs of
        /// HeadLength (times the scale) that leave the tip at ArrowAngle degrees either side of
        /// the shaft.
        /// </summary>
        protected override Path GetPath()
        {
            var path = CreatePath(PathStyle.Stroke);
            path.MoveTo(StartPoint);
            path.LineTo(ControlPoint);

            var backAngle = Math.Atan2(StartPoint.Y - ControlPoint.Y, StartPoint.X - ControlPoint.X);
            var headAngle = Settings.ArrowAngle * Math.PI / 180;
            var headLength = Settings.HeadLength * Scale;

            path.MoveTo(GetBarbEnd(backAngle + headAngle, headLength));
            path.LineTo(ControlPoint);
            path.LineTo(GetBarbEnd(backAngle - headAngle, headLength));

            return path;
        }

        private Point GetBarbEnd(double angle, float length)
        {
            return new Point(ControlPoint.X + (float)(Math.Cos(angle) * length),
                ControlPoint.Y + (float)(Math.Sin(angle) * length));
        }
    }
}
