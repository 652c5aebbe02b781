/*
 * Fills colour picker cells from ColorPickerItemViewModel items. SetupView picks a swatch colour
 * by kind: the no-colour entry gets a fixed, nearly transparent colour, a custom entry gets white,
 * and any other entry gets the colour parsed from its hex code. The border uses the same colour. A
 * selected item tells the display controller its colour while its cell is set up and drops the
 * swatch border. A click on any cell sends a SelectColor action with the item and its Id and
 * outlines the container.
 */
using Foundation;
using Wellevia.ClientApp.Mac.Controllers;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.SimpleMessenger;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource.Cells.ColorPickerCell;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource
{
    public class ColorPickerCollectionViewDataSource : BaseCollectionViewDataSource<ColorPickerItemViewModel, PresetSymbolColorPickerCellView>
    {
        public ColorPickerCollectionViewDataSource(AppKit.NSCollectionView collectionView) : base(collectionView)
        {
        }


        public override void SetupView(ColorPickerItemViewModel model, PresetSymbolColorPickerCellView view)
        {
            var presetColor = new Xamarin.Forms.Color(0, 0, 0);
            var borderColor = presetColor;
            // IsNoColor is tested before IsCustomColor, so an item with both flags is treated as
            // no colour.
            if (model.IsNoColor)
            {
                presetColor = new Xamarin.Forms.Color(0.8666666666666667, 0, 0.2, 0.01);
                borderColor = presetColor;
            }
            else if (model.IsCustomColor)
            {
                presetColor = Xamarin.Forms.Color.White;
                borderColor = presetColor;
            }
            else
            {
                // FromHex needs model.ColorHexCode to hold a hex string for plain preset colours.
                presetColor = Xamarin.Forms.Color.FromHex(model.ColorHexCode);
                borderColor = presetColor;
            }
            view.ColorPickerView.WantsLayer = true;
            view.ContainerView.WantsLayer = true;
            // This message is sent on every setup of the selected item's cell, not only on a
            // click. It carries no item, only the colour as hex.
            if (model.IsSelected)
            {
                var symbolMessage = new SymbolsActionMessage(null, true, SymbolsActionType.SelectColor);
                symbolMessage.PresetColor = presetColor.ToHex();
                PresetSymbolNavigationController.displayController.ExecuteAction(symbolMessage);
                view.ColorPickerView.Layer.BorderWidth = 0;
                view.ColorPickerView.Layer.BorderColor = null;
            }
            else
            {
                view.ColorPickerView.Layer.BorderWidth = 1;
                view.ColorPickerView.Layer.BorderColor = borderColor.ToCGColor(0, 0.8);
            }
            view.ContainerView.Layer.BorderWidth = 0;
            // Halves the swatch's alpha: white at alpha 1 gives a background at 0.5, and the
            // no-colour swatch at 0.01 gives 0.005.
            view.ContainerView.Layer.BackgroundColor = presetColor.MultiplyAlpha(0.50).ToCGColor();
            // The lambda captures presetColor and borderColor as computed above, so a click sends
            // the colour chosen for this item at setup time.
            view.ContainerView.Command = new MvvmCross.Commands.MvxCommand<object>((color) =>
            {
                var symbolMessage = new SymbolsActionMessage(model, true, SymbolsActionType.SelectColor);
                symbolMessage.Id = model.Id;
                symbolMessage.PresetColor = presetColor.ToHex();
                PresetSymbolNavigationController.displayController.ExecuteAction(symbolMessage);
                view.ContainerView.Layer.BorderWidth = 1;
                view.ContainerView.Layer.BorderColor = borderColor.ToCGColor(1);
                view.ContainerView.Layer.BackgroundColor = presetColor.MultiplyAlpha(0.5).ToCGColor();
            });
        }
    }
}
