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
    }
}
