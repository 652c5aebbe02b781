namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    /// <summary>
    /// How far the download of a score item has come: pages done of all pages.
    /// </summary>
    public class ProgressCount
    {
        public int Current { get; set; }

        public int Total { get; set; }
    }
}
