namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// State of the annotation tool bar after a step: what the user can do next.
  /// </summary>
  public enum AnnotationToolState
  {
    CanUseAnnotate,
    CanUseEraser,
    CanRedo,
    NothingToUndo,
    NothingToRedo
  }
}
