using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Effects {
    /// <summary>
    /// The routing effect that TintImageEffect attaches to an Image; the platform's
    /// "Wellevia.TintImageEffect" effect tints the image with Color.
    /// </summary>
    public class PlatformTintImageEffect : RoutingEffect {
        public PlatformTintImageEffect(Color color) : base("Wellevia.TintImageEffect") {
            Color = color;
        }

        public Color Color { get; }
    }
}
