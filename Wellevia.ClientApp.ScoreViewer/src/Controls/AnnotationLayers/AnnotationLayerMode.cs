namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers
{
    /// <summary>
    /// What the layer list last did: plain browsing, or deleting a layer.
    /// </summary>
    public enum AnnotationLayerMode
    {
        Default,
        Delete
    }
}
