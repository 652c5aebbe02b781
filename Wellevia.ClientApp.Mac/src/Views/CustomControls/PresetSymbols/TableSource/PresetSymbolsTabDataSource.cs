/*
 * Fills preset symbol cells for the common tab according to item kind. A plain symbol item is
 * handed to the SVG drawer, and a click sends an Add action for it to the display controller. Any
 * other item gets a differently coloured remove control that sends a Remove action carrying only
 * the item's Id. If that item is a group, the drawer shows the group and a click sends Open to the
 * group controller.
 */
using System.Collections.Generic;
using Foundation;
using Wellevia.ClientApp.Mac.Controllers;
using Wellevia.ClientApp.Mac.SimpleMessenger;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource.Cells.PresetSymbolCell;
using Wellevia.ClientApp.ScoreViewer.Constants;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource
{
    public class PresetSymbolsTabDataSource : BaseCollectionViewDataSource<IPresetSymbolCollectionItemViewModel, PresetSymbolCellView>
    {
        public PresetSymbolsTabDataSource(AppKit.NSCollectionView collectionView) : base(collectionView)
        {
        }

        public override void SetupView(IPresetSymbolCollectionItemViewModel model, PresetSymbolCellView view)
        {
            // Plain symbols get no remove command here; only the remove control's background and
            // rounding are set.
            if (model is PresetSymbolCollectionItemViewModel presetVm)
            {
                view.PresetSymbolDrawerView.SvgViewModel = presetVm;

                view.PresetRemoveClickableView.WantsLayer = true;
                view.PresetRemoveClickableView.Layer.BackgroundColor = NSColor.FromString(ScorePageColorConstants.DeleteBorderColor).CGColor;
                // A radius of 10 rounds the remove control, and WantsLayer is set first so that
                // the layer exists.
                view.PresetRemoveClickableView.Layer.CornerRadius= 10;

                view.PresetSymbolClickView.Command = new MvvmCross.Commands.MvxCommand<object>((value) =>
                {
                    var symbolMessage = new SymbolsActionMessage(presetVm, true, SymbolsActionType.Add);
                    PresetSymbolNavigationController.displayController.ExecuteAction(symbolMessage);
                });
            }
            else
            {
                view.PresetRemoveClickableView.WantsLayer = true;
                view.PresetRemoveClickableView.Layer.BackgroundColor = NSColor.FromString(ScorePageColorConstants.LightGreenColor).CGColor;
                view.PresetRemoveClickableView.Layer.CornerRadius= 10;

                // Items that are neither a symbol nor a group leave PresetSymbolClickView.Command
                // as it was.
                if (model is PresetSymbolGroupViewModel presetGroupVm)
                {
                    view.PresetSymbolDrawerView.CollectionViewModel = presetGroupVm;

                    view.PresetSymbolClickView.Command = new MvvmCross.Commands.MvxCommand<object>((value) =>
                    {
                        var symbolMessage = new SymbolsActionMessage(presetGroupVm, true, SymbolsActionType.Open);
                        PresetSymbolNavigationController.symbolGroupController.ExecuteAction(symbolMessage);
                    });
                }

                view.PresetRemoveClickableView.Command = new MvvmCross.Commands.MvxCommand<object>((symbolId) =>
                {
                    // The item slot of the message is null, so the target is identified only by
                    // model.Id.
                    var symbolMessage = new SymbolsActionMessage(null, true, SymbolsActionType.Remove);
                    symbolMessage.Id = model.Id;
                    PresetSymbolNavigationController.displayController.ExecuteAction(symbolMessage);
                });
            }
        }
    }
}
