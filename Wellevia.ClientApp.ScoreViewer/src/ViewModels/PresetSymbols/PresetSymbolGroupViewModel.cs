using System.Collections.Generic;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols
{
    /// <summary>
    /// Preset symbols shown together as one item of a picker: opening it shows its symbols.
    /// </summary>
    public class PresetSymbolGroupViewModel
    {
        public PresetSymbolGroupViewModel(string title, IList<IPresetSymbolCollectionItemViewModel> items)
        {
            Title = title;
            Items = items;
        }

        public string Title { get; }

        public IList<IPresetSymbolCollectionItemViewModel> Items { get; }
    }
}
