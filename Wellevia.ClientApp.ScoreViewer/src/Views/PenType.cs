namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The kind of pen in the annotation palette.
    /// </summary>
    public enum PenType
    {
        None,
        Pen,
        Highlighter,
        Eraser
    }
}
