namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer
{
    /// <summary>
    /// The way the view zoomed last.
    /// </summary>
    public enum ZoomDirection
    {
        ZOOM_IN,
        ZOOM_OUT
    }
}
