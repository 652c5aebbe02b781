using System.Threading.Tasks;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// Fade-in of the helper buttons shown over the score.
  /// </summary>
  public static class ViewAnimationExtensions
  {
    /// <summary>
    /// Shows the view and fades the frame around its button in over 250 ms.
    /// </summary>
    public static Task ButtonFadeInAnimationAsync(this View view, Frame frame)
    {
      view.IsVisible = true;
      frame.Opacity = 0;
      return frame.FadeTo(1, 250);
    }
  }
}
