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
    }
}
