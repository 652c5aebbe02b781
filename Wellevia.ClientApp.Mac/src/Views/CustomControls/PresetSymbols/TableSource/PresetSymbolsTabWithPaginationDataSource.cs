/*
 * Fills preset symbol cells from a paginated list, like PresetSymbolsTabDataSource but with no
 * remove command. Plain symbols hide the remove image and send Add to the display controller on
 * click. Groups are drawn as a group and send Open to the group controller. Every setup first lets
 * the paging base class decide whether to load more.
 */
using AppKit;
using Wellevia.ClientApp.Mac.Controllers;
using Wellevia.ClientApp.Mac.SimpleMessenger;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource.Cells.PresetSymbolCell;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource
{
    public class PresetSymbolsTabWithPaginationDataSource : BaseCollectionViewDataSourceWithPagination<IPresetSymbolCollectionItemViewModel, PresetSymbolCellView>
    {
        public PresetSymbolsTabWithPaginationDataSource(AppKit.NSCollectionView collectionView) : base(collectionView)
        {
        }

        public override void SetupView(IPresetSymbolCollectionItemViewModel model, PresetSymbolCellView view)
        {
            // The last item asks for the next page, a plain symbol or a group.
            PerformLoadMore(model);

            // Items of any other kind get only the load-more check and leave the cell's drawer and
            // click command as they were.
            if (model is PresetSymbolCollectionItemViewModel presetVm)
            {
                view.PresetSymbolDrawerView.SvgViewModel = presetVm;
                // Only plain symbols hide the remove image; the group branch leaves it as it was.
                view.PresetRemoveImg.Hidden = true;

                view.PresetSymbolClickView.Command = new MvvmCross.Commands.MvxCommand<object>((value) =>
                {
                    var symbolMessage = new SymbolsActionMessage(presetVm, true, SymbolsActionType.Add);
                    PresetSymbolNavigationController.displayController.ExecuteAction(symbolMessage);
                });
            }
            else if (model is PresetSymbolGroupViewModel presetGroupVm)
            {
                view.PresetSymbolDrawerView.CollectionViewModel = presetGroupVm;

                view.PresetSymbolClickView.Command = new MvvmCross.Commands.MvxCommand<object>((value) =>
                {
                    var symbolMessage = new SymbolsActionMessage(presetGroupVm, true, SymbolsActionType.Open);
                    PresetSymbolNavigationController.symbolGroupController.ExecuteAction(symbolMessage);
                });
            }
        }
    }
}
