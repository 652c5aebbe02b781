namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
  /// <summary>
  /// A running animation as the animation manager lists it.
  /// </summary>
  public interface IAnimation
  {
    /// <summary>
    /// What the animation is for; its id unless it was given an alias.
    /// </summary>
    string Tag { get; }
  }
}
