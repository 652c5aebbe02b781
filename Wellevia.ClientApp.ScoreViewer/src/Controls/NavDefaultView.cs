using System.Collections.Generic;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The sub navigation bar: of its item layouts the first one is shown.
  /// </summary>
  public class NavDefaultView : ContentView
  {
    private readonly List<View> _stackLayouts;

    public NavDefaultView(params View[] stackLayouts)
    {
      _stackLayouts = new List<View>(stackLayouts);
      Content = _stackLayouts.Count > 0 ? _stackLayouts[0] : null;
    }

    public IReadOnlyList<View> StackLayouts => _stackLayouts;

    /// <summary>
    /// Moves the given layout to the front and shows it.
    /// </summary>
    public void BringToFront(View stackLayout)
    {
      _stackLayouts.Remove(stackLayout);
      _stackLayouts.Insert(0, stackLayout);
      Content = stackLayout;
    }
  }
}
