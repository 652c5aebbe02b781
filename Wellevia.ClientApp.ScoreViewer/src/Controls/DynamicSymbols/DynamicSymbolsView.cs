using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls.DynamicSymbols
{
  /// <summary>
  /// Place of the dynamic-symbol picker in the score page; the platform renderer fills it with the
  /// native picker control.
  /// </summary>
  public class DynamicSymbolsView : View
  {
  }
}
