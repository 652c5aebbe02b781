namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    /// <summary>
    /// The drawing tools whose settings are kept.
    /// </summary>
    public enum PenMode
    {
        Default,
        Highlighter,
        Eraser,
        Text
    }
}
