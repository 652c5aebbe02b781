using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// A view that animates its content (a page turning in, for one).
    /// </summary>
    public class AnimationSpriteView : ContentView
    {
        public bool AnimationIsRunning { get; set; }
    }
}
