/*
 * Cell view for one colour swatch. It exposes the designer outlets for the border box, the colour
 * box and the clickable container under public names, which ColorPickerCollectionViewDataSource
 * styles and wires.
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
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;
using Wellevia.ClientApp.ScoreViewer.Constants;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource.Cells.ColorPickerCell
{
    [Register("PresetSymbolColorPickerCellView")]
    public partial class PresetSymbolColorPickerCellView : BaseCollectionView
    {
        public NSBox ColorPickerBorderView => ColorBorderView;

        public NSBox ColorPickerView => ColorView;

        public ViewWithCommand ContainerView => ViewCommand;

        /// <summary>
        /// Both constructors, by native handle and from a nib coder, run the same Initialize, so
        /// setup placed there applies to either creation path.
        /// </summary>
        public PresetSymbolColorPickerCellView(IntPtr handle) : base(handle) => Initialize();

        [Export("initWithCoder:")]
        public PresetSymbolColorPickerCellView(NSCoder coder) : base(coder) => Initialize();

        void Initialize()
        {
        }
    }
}
