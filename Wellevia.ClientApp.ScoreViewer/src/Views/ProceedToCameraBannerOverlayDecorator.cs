using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The banner over the score page that leads to annotating when annotations are off.
    /// </summary>
    public class ProceedToCameraBannerOverlayDecorator
    {
        public ProceedToCameraBannerOverlayDecorator(Page page)
        {
            Page = page;
            Banner = new Label { Text = "Annotations are off for this score." };
        }

        public Page Page { get; }

        public View Banner { get; }
    }
}
