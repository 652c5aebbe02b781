using System;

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
      set => _pageNumber = value;
    }
  }
}
