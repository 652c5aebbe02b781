/*
 * Data source that feeds DynamicSymbolCollectionItemViewModel items into DynamicSymbolCellView
 * cells of a collection view; each cell first gets the base setup, then its click command from
 * SetupCell.
 */
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.ScoreViewer.ViewModels.DynamicSymbols;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.DynamicSymbols
{
    public class DynamicSymbolsCollectionViewDataSource : BaseCollectionViewDataSource<DynamicSymbolCollectionItemViewModel, DynamicSymbolCellView>
    {
        public DynamicSymbolsCollectionViewDataSource(AppKit.NSCollectionView collectionView) : base(collectionView)
        {
        }

        public override void SetupView(DynamicSymbolCollectionItemViewModel model, DynamicSymbolCellView view)
        {
            base.SetupView(model, view);
            view.SetupCell(model);
        }
    }
}
