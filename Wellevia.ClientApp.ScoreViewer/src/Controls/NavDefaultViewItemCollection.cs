using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The default items of the sub navigation bar.
  /// </summary>
  public class NavDefaultViewItemCollection : StackLayout
  {
    public NavDefaultViewItemCollection()
    {
      Orientation = StackOrientation.Horizontal;
    }
  }
}
