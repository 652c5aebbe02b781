using System;
using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols.Symbols
{
    /// <summary>
    /// Radius updates while drawing, but stroke width and scale stay fixed because it is bound to
    /// one axis.
    /// </summary>
    internal class SlurSymbol : SingleElementDynamicSymbol, ICurvedSymbol
    {
        private readonly DynamicSymbolDirection _direction;
        private float _radius;

        public float Radius
        {
            set => _radius = value;
        }

        public override bool IsSymbolBoundToOneAxis => true;

        public SlurSymbol(Settings settings, Point startPoint, float radius) : base(settings, startPoint)
        {
            _radius = radius;
        }

        /// <summary>
        /// Keeps the control point on the start's Y, so the slur lies flat.
        /// </summary>
        public override void UpdateControlPosition(Point controlPoint)
        {
            base.UpdateControlPosition(new Point(controlPoint.X, StartPoint.Y));
        }

        protected override Path GetPath()
        {
            var path = CreatePath(PathStyle.Stroke);
            AddCurve(path, Settings, Scale, _radius, StartPoint, ControlPoint);

            return path;
        }

        /// <summary>
        /// Adds a curve from start to end that bows out on the left-hand side as drawn (above for
        /// a left-to-right drag). With a radius above zero its height is that of a circular arc of
        /// this radius over the chord (at most a half circle). Otherwise it is DefaultSlurHeight
        /// (times the scale) times (chord / SlurDefaultRange) to the power SlurFuncCoefficient,
        /// held between the min and max multipliers. SlurPullCoefficient is the share of the chord
        /// by which the control points sit in from the ends.
        /// </summary>
        internal static void AddCurve(Path path, Settings settings, float scale, float radius, Point start, Point end)
        {
            var dx = end.X - start.X;
            var dy = end.Y - start.Y;
            var chord = (float)Math.Sqrt(dx * dx + dy * dy);

            float height;
            if (radius > 0)
            {
                var halfChord = chord / 2;
                height = radius > halfChord
                    ? radius - (float)Math.Sqrt(radius * radius - halfChord * halfChord)
                    : halfChord;
            }
            else
            {
                var multiplier = (float)Math.Pow(chord / settings.SlurDefaultRange, settings.SlurFuncCoefficient);
                multiplier = Math.Clamp(multiplier, settings.MinSlurHeightMultiplier, settings.MaxSlurHeightMultiplier);
                height = settings.DefaultSlurHeight * scale * multiplier;
            }

            // A cubic whose two control points sit k off the chord peaks at 3k/4 halfway along.
            var offset = chord > 0 ? height * 4 / 3 / chord : 0;
            var normalX = dy * offset;
            var normalY = -dx * offset;
            var pullX = dx * settings.SlurPullCoefficient;
            var pullY = dy * settings.SlurPullCoefficient;

            path.MoveTo(start);
            path.CubicTo(new Point(start.X + pullX + normalX, start.Y + pullY + normalY),
                new Point(end.X - pullX + normalX, end.Y - pullY + normalY),
                end);
        }
    }
}
