namespace Wellevia.ClientApp.ScoreViewer.ViewModels
{
    /// <summary>
    /// One pen size of the palette: the width of the pen, the size of text written with it, and
    /// the width as a share of the canvas width.
    /// </summary>
    public class PenSizeSelection
    {
        public PenSizeSelection(double penSize, double fontSize, double strokeWidthInPercentage)
        {
            PenSize = penSize;
            FontSize = fontSize;
            StrokeWidthInPercentage = strokeWidthInPercentage;
        }

        public double PenSize { get; }

        public double FontSize { get; }

        public double StrokeWidthInPercentage { get; }
    }
}
