using Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers;

namespace Com.Wellevia.App.Mac.Utils
{
    /// <summary>
    /// The flyout that adds or edits the score's annotation layers: the score page's dialog for a
    /// layer.
    /// </summary>
    public class BaseAddEditAnnotationLayerFlyoutViewModel
    {
        public AddAnnotationLayer Scores { get; set; }
    }
}
