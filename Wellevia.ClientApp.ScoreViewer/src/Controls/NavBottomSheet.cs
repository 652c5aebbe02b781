using System.Windows.Input;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// Sheet with the navigation settings that slides up from the bottom; CloseCommand hides it.
  /// </summary>
  public class NavBottomSheet : ContentView
  {
    public NavBottomSheet()
    {
      CloseCommand = new Command(() => IsVisible = false);
    }

    public ICommand CloseCommand { get; }
  }
}
