/*
 * Supplies cells for the all-symbols tab of a preset-symbol collection view. The generic base
 * class handles the sections, which are keyed by string, and the paging over lists of item models.
 * This subclass only hands each item model to its PresetSymbolCellView.
 */
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource.Cells.PresetSymbolCell;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource
{
    public class PresetSymbolsAllTabWithSectionsDataSource : BaseCollectionViewDataSourceWithSectionsAndPagination<ScoreViewer.ViewModels.PresetSymbols.IPresetSymbolCollectionItemViewModel,
        PresetSymbolCellView, string, System.Collections.Generic.List<IPresetSymbolCollectionItemViewModel>>
    {
        public PresetSymbolsAllTabWithSectionsDataSource(AppKit.NSCollectionView collectionView) : base(collectionView)
        {
        }

        /// <summary>
        /// Each cell fills itself from its item model; sections and paging are left to the base
        /// class.
        /// </summary>
        public override void SetupView(IPresetSymbolCollectionItemViewModel model, PresetSymbolCellView view) 
        {
            // The cell receives the whole model and reads what it shows from it; nothing is kept
            // here.
            view.SetupView(model);
        }
    }
}
