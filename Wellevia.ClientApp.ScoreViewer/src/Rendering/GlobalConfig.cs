namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
  /// <summary>
  /// Switches of the score view's rendering.
  /// </summary>
  public static class GlobalConfig
  {
    /// <summary>
    /// Whether the page-turn hints are drawn over the pages.
    /// </summary>
    public static bool EnableHints { get; set; } = true;
  }
}
