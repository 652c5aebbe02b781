using System;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The navigation bar with the back button at the top of the score. Setting NavBarClosedDelayed
  /// closes it after that time unless it is AlwaysVisible; null cancels a pending close.
  /// </summary>
  public class BackButtonNavBar : ContentView
  {
    private bool _navBarClosed;
    private TimeSpan? _navBarClosedDelayed;
    private int _closeRequest;

    public bool AlwaysVisible { get; set; }

    public bool NavBarClosed
    {
      get => _navBarClosed;
      set
      {
        _navBarClosed = value;
        IsVisible = !value || AlwaysVisible;
      }
    }

    public TimeSpan? NavBarClosedDelayed
    {
      get => _navBarClosedDelayed;
      set
      {
        _navBarClosedDelayed = value;
        var request = ++_closeRequest;
        if (value == null)
          return;
        Device.StartTimer(value.Value, () =>
        {
          if (request == _closeRequest && !AlwaysVisible)
            NavBarClosed = true;
          return false;
        });
      }
    }
  }
}
