namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// Position of the bookmark manager panel: closed, pulled far enough to suggest opening, or open.
  /// </summary>
  public enum BookmarkState
  {
    Closed,
    SuggestedOpen,
    Open
  }
}
