using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbol
{
    /// <summary>
    /// Where a chosen symbol comes from: the preset symbol it was made of.
    /// </summary>
    public class ChordSource
    {
        public ChordSource(PresetSymbolModel presetSymbol)
        {
            PresetSymbol = presetSymbol;
        }

        public PresetSymbolModel PresetSymbol { get; }
    }
}
