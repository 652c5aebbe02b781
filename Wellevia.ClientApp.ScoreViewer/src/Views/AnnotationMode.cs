namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// How annotations are drawn: as they are, or filling the view.
    /// </summary>
    public enum AnnotationMode
    {
        Default,
        Fill
    }
}
