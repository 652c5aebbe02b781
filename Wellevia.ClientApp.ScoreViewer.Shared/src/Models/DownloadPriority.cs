namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    /// <summary>
    /// Who asked for a download: the user, or the app in the background.
    /// </summary>
    public enum DownloadPriority
    {
        Background,
        Userinitiated
    }
}
