using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols.Symbols
{
    /// <summary>
    /// Curved and free, so radius, stroke width and scale all update live while drawing.
    /// </summary>
    internal class FreeSlurSymbol : SingleElementDynamicSymbol, ICurvedSymbol
    {
        private readonly DynamicSymbolDirection _direction;
        
        private float _radius;

        public float Radius
        {
            set => _radius = value;
        }

        public override bool IsSymbolBoundToOneAxis => false;
    }
}
