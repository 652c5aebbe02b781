namespace Wellevia.ClientApp.ScoreViewer.Models
{
    /// <summary>
    /// Result of fetching one page for printing; Content applies only when Success is true.
    /// </summary>
    public class PrintPageFetchResult
    {
        public KdaViewer.Models.PageModel PageModel { set; get; }
        public byte[] Content { set; get; }
        public bool Success { set; get; }
    }
}
