namespace Wellevia.ClientApp.ScoreViewer.Services
{
    /// <summary>
    /// One entry of the dynamic symbol menu: the symbol's icon, its icon size and the stroke width
    /// it is drawn with (0 for a filled symbol, which takes no stroke styling).
    /// </summary>
    public class DynamicSymbolReference
    {
        public DynamicSymbolReference(string symbol, double size, float strokeWidth)
        {
            Symbol = symbol;
            Size = size;
            StrokeWidth = strokeWidth;
        }

        public string Symbol { get; }

        public double Size { get; }

        public float StrokeWidth { get; }
    }
}
