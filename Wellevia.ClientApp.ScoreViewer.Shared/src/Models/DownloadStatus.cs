namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    /// <summary>
    /// The states run in order Pending, InProgress, then Downloaded or Error; Error is a separate
    /// end state.
    /// </summary>
    public enum DownloadStatus
    {
        /// <summary>
        /// BE has returned information about the file, but we haven't started downloading it yet.
        /// </summary>
        Pending,

        /// <summary>
        /// We are currently downloading the file
        /// </summary>
        InProgress,

        /// <summary>
        /// The file has been fully downloaded.
        /// </summary>
        Downloaded,

        /// <summary>
        /// An error occurred, downloading the file
        /// </summary>
        Error,
    }
}
