using System;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// Carries the new text size, which is passed through unchecked.
  /// </summary>
  public class TextSizeChangedEventArgs : EventArgs
  {
    private readonly int _newSize;

    public TextSizeChangedEventArgs(int newSize)
    {
      _newSize = newSize;
    }

    public int NewSize => _newSize;
  }
}
