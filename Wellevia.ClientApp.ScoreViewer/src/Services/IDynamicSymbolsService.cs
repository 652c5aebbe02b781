using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.ViewModels.DynamicSymbols;
using Wellevia.DynamicSymbols.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public interface IDynamicSymbolsService
    {
        /// <summary>
        /// Setting this is expected to raise SelectedSymbolTypeChanged.
        /// </summary>
        DynamicSymbolType SelectedSymbolType { get; set; }
        string SelectedColor { get; set; }
        MvxObservableCollectionEx<DynamicSymbolCollectionItemViewModel> DynamicSymbols { get; }
        int SelectedSize { get; set; }
        /// <summary>
        /// Derived from the selected size, so it has no setter.
        /// </summary>
        float SelectedStrokeWidth { get; }

        /// <summary>
        /// The menu item of each listed symbol, with its icon.
        /// </summary>
        IReadOnlyDictionary<DynamicSymbolType, DynamicSymbolCollectionItemViewModel> Symbols { get; }

        /// <summary>
        /// The selection as the symbol menu sets it: colour by name, symbol by icon, size as a
        /// fraction.
        /// </summary>
        DynamicSymbolSelection SelectedDynamicSymbol { get; }

        string GetSelectedSymbolSvgIcon();
        Task Init();
        /// <summary>
        /// Persists the selected type, color and size. The returned int comes from the storage
        /// layer.
        /// </summary>
        Task<int> SaveSettings();
        event EventHandler<DynamicSymbolType> SelectedSymbolTypeChanged;
    }
}
