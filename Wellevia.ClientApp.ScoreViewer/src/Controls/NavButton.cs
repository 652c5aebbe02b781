using System.Collections.Generic;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// A button of the navigation bar; what a tap does is set through its tap gesture recognizers.
  /// </summary>
  public class NavButton : ContentView
  {
    public NavButton(string text)
    {
      Content = new Label { Text = text, Padding = new Thickness(8) };
    }

    public IList<IGestureRecognizer> TapGestureRecognizers => GestureRecognizers;
  }
}
