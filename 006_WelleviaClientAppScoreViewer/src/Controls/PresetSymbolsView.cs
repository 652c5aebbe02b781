using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// Place of the preset-symbol picker in the score page; the platform renderer fills it with the
  /// native picker control.
  /// </summary>
  public class PresetSymbolsView : View
  {
  }
}
