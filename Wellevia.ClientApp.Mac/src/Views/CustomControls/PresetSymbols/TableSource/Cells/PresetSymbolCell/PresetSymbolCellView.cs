/*
 * Cell view that draws one preset symbol inside a rounded box, whose fill, border and symbol
 * opacity show the item's colour and selection. AwakeFromNib styles the outlets once. SetupView
 * fills the cell from an item, setting the colour before the selection so that the final repaint
 * in SetSelected uses the new colour. The data sources in this folder also set the outlets
 * directly, such as the drawer's view models and the click commands.
 */
using System;

using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;
using Wellevia.ClientApp.ScoreViewer.Constants;
using Wellevia.ClientApp.Mac.Helpers;
using Xamarin.Forms.Platform.MacOS;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource.Cells.PresetSymbolCell
{
    [Register("PresetSymbolCellView")]
    public partial class PresetSymbolCellView : BaseCollectionView
    {        
        /// <summary>
        /// Starts as fully transparent black, so the first PresetColor with any other value passes
        /// the change check. Assigning this same value leaves the box untouched.
        /// </summary>
        private Xamarin.Forms.Color _presetColor = new Xamarin.Forms.Color(0, 0, 0, 0);
        private bool _isSelected = false;
        private IMvxCommand<IPresetSymbolCollectionItemViewModel> _selectCcommand;

        public NSBox PresetBackgroundView => _PresetBackgroundView;

        public SvgDrawerView PresetSymbolDrawerView => _PresetSymbolDrawerView;

        public NSImageView PresetRemoveImg => _PresetRemoveImg;

        public ViewWithCommand PresetSymbolClickView => _PresetSymbolClickView;

        public ViewWithCommand PresetRemoveClickableView => _PresetRemoveClickableView;

        public PresetSymbolCellView(IntPtr handle) : base(handle) => Initialize();

        [Export("initWithCoder:")]
        public PresetSymbolCellView(NSCoder coder) : base(coder) => Initialize();

        void Initialize()
        {
        }

        /// <summary>
        /// A value equal to the current one is ignored. When the cell is selected, SetSelected
        /// repaints fill and border in the new colour. When it is not, only the border is reset to
        /// the preset border constant and the fill is left as it was.
        /// </summary>
        public Xamarin.Forms.Color PresetColor
        {
            set
            {
                if (_presetColor != value)
                {
                    _presetColor = value;
                    if (_isSelected)
                    {
                        PresetBackgroundView.BorderColor = _presetColor.ToNSColor();
                        SetSelected();
                    } else
                    {
                        PresetBackgroundView.BorderColor = NSColor.FromString(ScorePageColorConstants.PresetBorderColor);
                    }
                }
            }
        }

        /// <summary>
        /// Always repaints, even for an unchanged value, so assigning it after PresetColor settles
        /// both fill and border. For example, a reused cell that was selected gets its new colour
        /// first and is then dimmed when this is set to false.
        /// </summary>
        public bool IsSelected
        {
            set
            {
                _isSelected = value;
                SetSelected();
            }
        }

        public IMvxCommand<IPresetSymbolCollectionItemViewModel> SelectCommand
        {
            set
            {
                _selectCcommand = value;
            }
        }

        /// <summary>
        /// When selected, fill and border take the preset colour and the symbol is fully opaque.
        /// When not, fill and border use the preset constants and the symbol drops to 30% opacity.
        /// </summary>
        void SetSelected()
        {
            if (_isSelected)
            {
                PresetBackgroundView.FillColor = _presetColor.ToNSColor();
                PresetBackgroundView.BorderColor = _presetColor.ToNSColor();
                PresetSymbolDrawerView.AlphaValue = 1f;
            } else
            {
                PresetBackgroundView.FillColor = NSColor.FromString(ScorePageColorConstants.PresetBackgroundColor);
                PresetBackgroundView.BorderColor = NSColor.FromString(ScorePageColorConstants.PresetBorderColor);
                PresetSymbolDrawerView.AlphaValue = 0.3f;
            }
        }

        /// <summary>
        /// Fills the cell from its item: symbol, colour, selection, and a click that selects the item.
        /// </summary>
        public void SetupView(IPresetSymbolCollectionItemViewModel model)
        {
            PresetSymbolDrawerView.SvgPath = model.SvgPath;
            PresetColor = model.Color;
            IsSelected = model.IsSelected;
            SelectCommand = model.SelectItemCommand;
            // The command is read when the click happens, and a null SelectItemCommand makes the
            // click do nothing.
            PresetSymbolClickView.Command = new MvxCommand(() => model.SelectItemCommand?.Execute(model));
            // The remove control and its image are shown only in edit mode.
            PresetRemoveClickableView.Hidden = !model.IsInEditMode;
            PresetRemoveImg.Hidden = !model.IsInEditMode;
            PresetRemoveClickableView.Command = new MvxCommand(() => model.RemoveFromFavoritesCommand?.Execute(model));
        }

        void SetupBindings()
        {
            // WantsLayer must be true before Layer is used, or there is no layer to round.
            PresetBackgroundView.WantsLayer = true;
            PresetBackgroundView.Layer.CornerRadius = 6;
            PresetBackgroundView.BorderWidth = 1;
            PresetRemoveImg.WantsLayer = true;
            PresetRemoveClickableView.WantsLayer = true;
        }

        /// <summary>
        /// Outlets are connected by the time AwakeFromNib runs, so they are set when SetupBindings
        /// styles them.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            SetupBindings();
        }
    }
}
