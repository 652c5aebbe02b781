namespace Wellevia.ClientApp.ScoreViewer.Services
{
    /// <summary>
    /// The score to print from the viewer.
    /// </summary>
    public class PrintNavigationArgs
    {
        public string ScoreId { get; set; }

        public string Title { get; set; }
    }
}
