using System.Collections.Generic;
using System.Linq;
using Wellevia.ClientApp.ScoreViewer.Platform;
using Wellevia.DynamicSymbols.Models;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    /// <summary>
    /// The entries of the dynamic symbol menu, one for each symbol with an icon.
    /// </summary>
    public static class DynamicSymbolFactory
    {
        private const double IconSize = 40;

        public static IEnumerable<DynamicSymbolReference> SvgReference => SvgDynamicSymbolService.DynamicSymbols
            .Select(symbol => new DynamicSymbolReference(symbol.Value, IconSize,
                symbol.Key == DynamicSymbolType.WhiteBox ? 0 : DynamicSymbolsService.DefaultStrokeWidth));
    }
}
