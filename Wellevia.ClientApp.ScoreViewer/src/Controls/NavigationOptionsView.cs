using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The options of the navigation mode; they can be changed only while that mode is active.
  /// </summary>
  public class NavigationOptionsView : ContentView
  {
    public bool IsNavigationModeActive
    {
      get => IsEnabled;
      set => IsEnabled = value;
    }
  }
}
