namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
    /// <summary>
    /// The layer of hot spots over the score, laid out for the orientation of the page.
    /// </summary>
    public class HotSpotCanvas
    {
        public string SelectedOrientation { get; set; }
    }
}
