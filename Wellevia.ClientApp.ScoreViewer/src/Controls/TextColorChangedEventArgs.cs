using System;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// Carries the newly chosen text colour.
  /// </summary>
  public class TextColorChangedEventArgs : EventArgs
  {
    public TextColorChangedEventArgs(Color newColor)
    {
      TextColor = newColor;
    }

    public Color TextColor { get; }
  }
}
