using Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers;

namespace Com.Wellevia.App.Mac.Utils
{
    /// <summary>
    /// The binding context of the page on which an annotation layer's name is edited: the flyout
    /// that adds or edits layers, and the layer edited.
    /// </summary>
    public class WelleviaPrimaryColoredPageViewModel
    {
        public BaseAddEditAnnotationLayerFlyoutViewModel BaseAddEditAnnotationLayerFlyoutViewModel { get; set; }

        public AnnotationLayer EditedAnnotationLayer { get; set; }
    }
}
