using System.Collections.Generic;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    /// <summary>
    /// The shapes a drawn stroke may be, most likely first, with the stroke as drawn.
    /// </summary>
    public class ShapeSuggestion
    {
        public ShapeSuggestion(SKPath originalSymbol, IEnumerable<ShapePrediction> symbols)
        {
            OriginalSymbol = originalSymbol;
            Symbols = symbols;
        }

        public SKPath OriginalSymbol { get; }

        public IEnumerable<ShapePrediction> Symbols { get; }
    }
}
