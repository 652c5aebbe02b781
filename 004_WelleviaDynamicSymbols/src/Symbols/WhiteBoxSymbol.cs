using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols.Symbols
{
    internal class WhiteBoxSymbol : SingleElementDynamicSymbol
    {
        /// <summary>
        /// Bound to one axis; stroke width and scale are fixed once drawing starts.
        /// </summary>
        public override bool IsSymbolBoundToOneAxis => true;
    }
}
