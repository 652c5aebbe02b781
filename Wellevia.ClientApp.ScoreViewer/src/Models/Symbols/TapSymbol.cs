using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Models.Symbols
{
    /// <summary>
    /// A symbol placed with one tap: its size and colour.
    /// </summary>
    public class TapSymbol
    {
        public TapSymbol(float size, SKColor color)
        {
            Size = size;
            Color = color;
        }

        public float Size { get; set; }

        public SKColor Color { get; }
    }
}
