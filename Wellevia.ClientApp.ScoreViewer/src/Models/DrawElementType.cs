namespace Wellevia.ClientApp.ScoreViewer.Models
{
    /// <summary>
    /// The kinds of annotation element.
    /// </summary>
    public enum DrawElementType
    {
        Path,
        Text,
        TapSymbol,
        DynamicSymbol
    }
}
