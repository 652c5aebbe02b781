namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
  /// <summary>
  /// Tags of the animations the rendering treats apart.
  /// </summary>
  public static class AnimationAlias
  {
    /// <summary>
    /// The animation that only asks for the next frame.
    /// </summary>
    public const string RenderFrame = "RenderFrame";

    /// <summary>
    /// Prefix of the animations that turn half a page.
    /// </summary>
    public const string HalfPageTurn = "HalfPageTurn";
  }
}
