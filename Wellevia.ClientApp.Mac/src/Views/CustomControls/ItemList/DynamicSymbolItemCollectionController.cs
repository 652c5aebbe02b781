using AppKit;
using Wellevia.ClientApp.Mac.Views.CustomControls.DynamicSymbols;
using Wellevia.ClientApp.ScoreViewer.ViewModels.DynamicSymbols;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.ItemList
{
    /// <summary>
    /// The dynamic symbols to choose from, shown in one collection view.
    /// </summary>
    public class DynamicSymbolItemCollectionController
    {
        private static readonly DynamicSymbolItemCollectionController _controller = new DynamicSymbolItemCollectionController();

        public static DynamicSymbolItemCollectionController GetController() => _controller;

        public NSCollectionView CollectionView { get; set; }

        /// <summary>
        /// The data source of the collection view, showing the symbols of the view model.
        /// </summary>
        public DynamicSymbolsCollectionViewDataSource GetSourceForPresetSymbolDataViewModel(DynamicSymbolsViewModel viewModel)
        {
            CollectionView.RegisterClassForItem(typeof(DynamicSymbolCell), nameof(DynamicSymbolCell));
            var source = new DynamicSymbolsCollectionViewDataSource(CollectionView) { ItemsSource = viewModel.Items };
            CollectionView.DataSource = source;
            return source;
        }
    }
}
