namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The text being written with the text tool.
  /// </summary>
  public class TextViewModel
  {
    public TextViewModel(TextCreationModel textCreationModel)
    {
      TextCreationModel = textCreationModel;
    }

    public TextCreationModel TextCreationModel { get; }
  }
}
