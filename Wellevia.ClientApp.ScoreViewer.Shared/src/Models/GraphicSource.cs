namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    /// <summary>
    /// A stored score item whose pages use a graphic.
    /// </summary>
    public class GraphicSource
    {
        public string StoreItemId { get; set; }
    }
}
