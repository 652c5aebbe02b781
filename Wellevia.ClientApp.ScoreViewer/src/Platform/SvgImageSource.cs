using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Platform
{
    /// <summary>
    /// An image given as SVG text, drawn with a padding around it.
    /// </summary>
    public class SvgImageSource : ImageSource
    {
        public string Svg { get; set; }

        public double Padding { get; set; }
    }
}
