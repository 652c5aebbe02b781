using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// What a text is written with: its size, the range the size may take, and its colour.
  /// </summary>
  public class TextCreationModel
  {
    public double MinTextSize { get; set; }

    public double MaxTextSize { get; set; }

    public double TextSize { get; set; }

    public Color TextColor { get; set; }
  }
}
