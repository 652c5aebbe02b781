/*
 * Lets markup set a BoxView's fill through the write-only ChosenColour, which assigns Color.
 */
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers
{
    public class BoxViewExtension : BoxView
    {
        public Color ChosenColour
        {
            set
            {
                this.Color = value;
            }
        }

    }
}
