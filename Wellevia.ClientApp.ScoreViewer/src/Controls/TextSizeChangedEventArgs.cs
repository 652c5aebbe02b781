using System;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// Carries the new text size, which is passed through unchecked.
  /// </summary>
  public class TextSizeChangedEventArgs : EventArgs
  {
    private readonly int _newSize;

    public TextSizeChangedEventArgs(int newSize, bool caretPositioned = false)
    {
      _newSize = newSize;
      CaretPositioned = caretPositioned;
    }

    /// <summary>
    /// True when the change came with the caret already placed in the text entry.
    /// </summary>
    public bool CaretPositioned { get; }

    public int NewSize => _newSize;
  }
}
