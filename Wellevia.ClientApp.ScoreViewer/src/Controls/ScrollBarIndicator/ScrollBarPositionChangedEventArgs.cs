using System;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Controls.ScrollBarIndicator
{
  /// <summary>
  /// Reports the page the scroll bar has moved to.
  /// </summary>
  public class ScrollBarPositionChangedEventArgs : EventArgs
  {
    private int _pageNumber;

    public int PageNumber
    {
      get => _pageNumber;
      set => _pageNumber = value;
    }

    /// <summary>
    /// Position of the thumb along the bar, 0 at the start and 1 at the end.
    /// </summary>
    public double Position { get; set; }

    /// <summary>
    /// The move of the score that follows the thumb's move.
    /// </summary>
    public SKMatrix Matrix { get; set; }
  }
}
