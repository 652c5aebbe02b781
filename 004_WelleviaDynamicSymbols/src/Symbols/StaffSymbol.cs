using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols.Symbols
{
    internal class StaffSymbol : DynamicSymbol
    {
        /// <summary>
        /// Bound to one axis and not a single-element symbol, so it never receives a scale.
        /// </summary>
        public override bool IsSymbolBoundToOneAxis => true;
    }
}
