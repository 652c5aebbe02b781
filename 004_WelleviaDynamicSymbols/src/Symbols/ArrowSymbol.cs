using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols.Symbols
{
    /// <summary>
    /// Bound to one axis, so stroke width and scale changes made mid-drag are ignored.
    /// </summary>
    internal class ArrowSymbol : SingleElementDynamicSymbol
    {
        public override bool IsSymbolBoundToOneAxis => true;
    }
}
