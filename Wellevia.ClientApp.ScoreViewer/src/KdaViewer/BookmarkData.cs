namespace Wellevia.ClientApp.ScoreViewer.KdaViewer
{
    /// <summary>
    /// The state of a bookmark change: Stable once it is in place.
    /// </summary>
    public enum BookmarkData
    {
        Changing,
        Stable
    }
}
