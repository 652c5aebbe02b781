/*
 * Shows a page number against a page count in one centred label, whose text is rebuilt only when
 * PageCount is set.
 */
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// Shows the current page against the page count, e.g. "3 / 12".
  /// </summary>
  public class PageIndicator : ContentView
  {
    private readonly Label _label = new Label { HorizontalTextAlignment = TextAlignment.Center };
    private int _page;
    private int _pageCount;

    public PageIndicator()
    {
      Content = _label;
    }

    public int PageCount
    {
      get => _pageCount;
      set
      {
        _pageCount = value;
        _label.Text = $"{_page} / {_pageCount}";
      }
    }

    public void ProgressToPageNumber(int pageNumber, int pageCount)
    {
      // The page is stored before PageCount is set because that setter redraws the label; a call
      // with (3, 12) shows "3 / 12".
      _page = pageNumber;
      PageCount = pageCount;
    }
  }
}
