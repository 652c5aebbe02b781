using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// Place of the preset-symbol picker in the score page; the platform renderer fills it with the
  /// native picker control.
  /// </summary>
  public class PresetSymbolsView : View
  {
    /// <summary>
    /// Whether symbols are being dragged from the picker onto the score, and the ones dragged.
    /// </summary>
    public bool PresetDragMode { get; set; }

    public System.Collections.Generic.IList<Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols.IPresetSymbolCollectionItemViewModel> SelectedPresetSymbols { get; }
      = new System.Collections.Generic.List<Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols.IPresetSymbolCollectionItemViewModel>();
  }
}
