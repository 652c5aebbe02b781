/*
 * A PresetSymbolButton preloaded with the crescendo path from the shared symbol dictionary.
 */
using Wellevia.ClientApp.ScoreViewer.Controls.DynamicSymbols.Files;
using Wellevia.DynamicSymbols.Models;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  public class DynamicSymbolButton : PresetSymbolButton
  {
    public DynamicSymbolButton()
    {
      // The dictionary indexer throws KeyNotFoundException if this key is absent.
      PathData = DynamicSymbolsHelper.SortedDynamicSymbolDictionary[DynamicSymbolType.Crescendo];
    }
  }
}
