namespace Wellevia.ClientApp.ScoreViewer.Infrastructure
{
    /// <summary>
    /// The kind of device a size is given for.
    /// </summary>
    public enum ScaleType
    {
        ForTable
    }
}
