using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// Place holder that reports the area it currently takes in the page.
  /// </summary>
  public class VisibilityTracker : ContentView
  {
    public Rectangle CurrentRect => Bounds;
  }
}
