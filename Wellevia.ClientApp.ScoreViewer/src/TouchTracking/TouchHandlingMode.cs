namespace Wellevia.ClientApp.ScoreViewer.TouchTracking
{
    /// <summary>
    /// Whether a touch may annotate, navigate, or both.
    /// </summary>
    public enum TouchHandlingMode
    {
        Default,
        AnnotateOnly,
        NavigateOnly
    }
}
