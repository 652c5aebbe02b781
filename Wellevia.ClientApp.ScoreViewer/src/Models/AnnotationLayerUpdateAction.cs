namespace Wellevia.ClientApp.ScoreViewer.Models
{
    /// <summary>
    /// What the user changed on an annotation layer: its name, its band, or deleted it.
    /// </summary>
    public enum AnnotationLayerUpdateAction
    {
        Name,
        Band,
        Delete,
        Add
    }
}
