/*
 * States of a print download; NotStarted is the zero default.
 */
namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public enum PrintDownloadState
    {
        NotStarted,
        Downloading,
        Finished,
        NotPaid,
        DownloadError
    }
}
