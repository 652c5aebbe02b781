using AppKit;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource;
using Wellevia.ClientApp.ScoreViewer.ViewModels.DynamicSymbols;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.ItemList
{
    /// <summary>
    /// The colour list of the symbol panels, shown in one collection view.
    /// </summary>
    public class ColorPickerCollectionController
    {
        private static readonly ColorPickerCollectionController _controller = new ColorPickerCollectionController();

        public static ColorPickerCollectionController GetController() => _controller;

        public NSCollectionView CollectionView { get; set; }

        /// <summary>
        /// The data source of the collection view, showing the colours of the view model.
        /// </summary>
        public ColorPickerCollectionViewDataSource GetSourceForViewModel(DynamicSymbolsViewModel viewModel)
        {
            var source = new ColorPickerCollectionViewDataSource(CollectionView) { ItemsSource = viewModel.DynamicSymbolColorList };
            CollectionView.DataSource = source;
            return source;
        }
    }
}
