namespace Wellevia.ClientApp.ScoreViewer.Models
{
    /// <summary>
    /// Progress of a download of page images only; TotalPages counts the images expected.
    /// </summary>
    public class DownloadImageReportModel : DownloadReportModel
    {
    }
}
