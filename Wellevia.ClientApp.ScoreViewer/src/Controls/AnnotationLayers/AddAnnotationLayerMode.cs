namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers
{
    /// <summary>
    /// State of the add/rename layer dialog: hidden, adding a new layer, or renaming a layer.
    /// </summary>
    public enum AddAnnotationLayerMode
    {
        PresenterHidden,
        Add,
        Modify
    }
}
