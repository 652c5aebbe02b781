/*
 * Cell view for one dynamic symbol in a collection view, built from a nib whose outlets give a
 * background box, a clickable area and an SVG drawing view. The collection's data source calls
 * SetupCell for each item it shows, and SetupCell only wires the clickable area to the item's
 * selection command; the background and the drawer are left as the nib sets them.
 * ReleaseDesignerOutlets disposes the three outlets and nulls them, after which SetupCell would
 * fail on the null clickable view.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Commands;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols;
using Wellevia.ClientApp.ScoreViewer.ViewModels.DynamicSymbols;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;
using SkiaSharp;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.DynamicSymbols
{
    [Register(nameof(DynamicSymbolCellView))]
    public class DynamicSymbolCellView : BaseCollectionView
    {
        /// <summary>
        /// Used by the Objective-C runtime when it wraps an existing native instance of this
        /// registered class.
        /// </summary>
        public DynamicSymbolCellView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Called when the cell is unarchived from a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public DynamicSymbolCellView(NSCoder coder) : base(coder)
        {
        }

        private void Initialize()
        {

        }

        #region Outlets
        #region Background
        [Outlet]
        NSBox DynamicSymbolBackgroundView { get; set; }
        #endregion

        #region Clickable Preview
        [Outlet]
        ViewWithCommand DynamicSymbolsClickableView { get; set; }
        #endregion

        #region Symbol
        [Outlet]
        SvgDrawerView DynamicSymbolsDrawerView { get; set; }
        #endregion
        #endregion
        
        public void SetupCell(DynamicSymbolCollectionItemViewModel model)
        {
            // The lambda reads model.SelectItemCommand at click time, so a command replaced on the
            // view model after setup is still the one executed. Reused cells get a fresh command
            // on each SetupCell call.
            DynamicSymbolsClickableView.Command = new MvxCommand(() => model.SelectItemCommand.Execute(null));
        }
        
        /// <summary>
        /// Each outlet is disposed and cleared only when present, so a second call finds nulls and
        /// does nothing more.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (DynamicSymbolBackgroundView != null)
            {
                DynamicSymbolBackgroundView.Dispose();
                DynamicSymbolBackgroundView = null;
            }
            if (DynamicSymbolsClickableView != null)
            {
                DynamicSymbolsClickableView.Dispose();
                DynamicSymbolsClickableView = null;
            }
            if (DynamicSymbolsDrawerView != null)
            {
                DynamicSymbolsDrawerView.Dispose();
                DynamicSymbolsDrawerView = null;
            }
        }
    }
}
