using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The bar above the score with the score title and the page number entry. It is hidden while
  /// the viewer shows the score alone (InViewerMode).
  /// </summary>
  public class TitleBar : ContentView
  {
    private readonly Label _title = new Label();
    private readonly Entry _pageEntry = new Entry { Keyboard = Keyboard.Numeric, WidthRequest = 60 };
    private bool _inViewerMode;

    public TitleBar()
    {
      _title.SetBinding(Label.TextProperty, "Title");
      Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _title, _pageEntry } };
    }

    public bool InViewerMode
    {
      get => _inViewerMode;
      set
      {
        _inViewerMode = value;
        IsVisible = !value;
      }
    }

    /// <summary>
    /// True while the bar leads back to the overview of the imported scores instead of the score.
    /// </summary>
    public bool InScoreOverviewMode { get; set; }

    /// <summary>
    /// While set, the annotation selection rectangle stays where it is.
    /// </summary>
    public bool IsLockAnnotationRectEnable { get; set; }

    /// <summary>
    /// Ends an edit of the page number: the entry loses focus and its unconfirmed text is dropped.
    /// </summary>
    public void ClearPageSelectionIfEditing()
    {
      if (!_pageEntry.IsFocused)
        return;
      _pageEntry.Unfocus();
      _pageEntry.Text = string.Empty;
    }
  }
}
