namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    /// <summary>
    /// How much of a score's content is on the device.
    /// </summary>
    public enum OfflineContentStatus
    {
        IsNotDownloaded,
        IsPartiallyDownloaded,
        IsCompletelyDownloaded
    }
}
