namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer
{
    /// <summary>
    /// How the pages are fitted to the view: the whole page on screen or its full width.
    /// </summary>
    public enum KdaRenderViewScaleType
    {
        SCREEN_FIT,
        FULL_WIDTH
    }
}
