using System;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The colour passed in is not stored, so handlers cannot read it from these arguments.
  /// </summary>
  public class TextColorChangedEventArgs : EventArgs
  {
    public TextColorChangedEventArgs(Color newColor)
    {
    }
  }
}
