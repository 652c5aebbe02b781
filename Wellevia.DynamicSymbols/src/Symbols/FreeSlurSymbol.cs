/*
 * Slur drawn between the start and the pointer at any angle, built with SlurSymbol's shared curve
 * routine.
 */
using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols.Symbols
{
    internal class FreeSlurSymbol : SingleElementDynamicSymbol, ICurvedSymbol
    {
        private readonly DynamicSymbolDirection _direction;
        
        private float _radius;

        /// <summary>
        /// Write-only. The handler sets it through ICurvedSymbol while drawing, and the new value
        /// shows on the next GetPaths.
        /// </summary>
        public float Radius
        {
            set => _radius = value;
        }

        public override bool IsSymbolBoundToOneAxis => false;

        /// <summary>
        /// A radius that is not above zero makes AddCurve use its default height formula.
        /// </summary>
        public FreeSlurSymbol(Settings settings, Point startPoint, float radius) : base(settings, startPoint)
        {
            _radius = radius;
        }

        /// <summary>
        /// The slur's curve from the start to the control point at any angle.
        /// </summary>
        protected override Path GetPath()
        {
            var path = CreatePath(PathStyle.Stroke);
            SlurSymbol.AddCurve(path, Settings, Scale, _radius, StartPoint, ControlPoint);

            return path;
        }
    }
}
