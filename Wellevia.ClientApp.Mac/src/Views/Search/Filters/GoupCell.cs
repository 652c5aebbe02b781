/*
 * A filter-list row bound to an EnsembleFilterItem. It shows the item's name, an accent-coloured
 * bar while the item is selected, and a striped background. SetupCellView prepares the bar's
 * layer, mouse tracking and the click handler. SetBindings binds the name and the bar's
 * visibility. The public AlterBackgroundColor takes a row index from its caller and recolours the
 * row from it.
 */
using System;
using System.Threading.Tasks;
using AppKit;
using CoreAnimation;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.Shared;
using RoundedBoxView.Forms.Plugin.Abstractions;
using Xamarin.Forms;

namespace Wellevia.ClientApp.Mac.Views.Search.Filters
{
    [Register("GoupCell")]
    public class GoupCell : BaseTableViewCell<EnsembleFilterItem>
    {		

		#region Methods
        /// <summary>
        /// Even row indices (0, 2, …) get white and odd ones get the alternate colour. For example,
        /// row 3 gives 3 % 2 = 1, so it is drawn with RowAlternate.
        /// </summary>
        public void AlterBackgroundColor(nint rowIndex)
        {
            // This sets the bar straight from IsSelected, matching the visibility binding, so the
            // bar is right whenever the row is recoloured.
            boxSelectionIndicator.Hidden = !ViewModel.IsSelected;
            if (rowIndex % 2 == 0)
                viewCommand.Layer.BackgroundColor = Colors.WhiteColor.CGColor;
            else
                viewCommand.Layer.BackgroundColor = Colors.RowAlternate.CGColor;
        }
        #endregion

        #region Binding
        protected override void SetupCellView()
        {
            // The view must be layer-backed before its Layer is coloured below, because AppKit
            // leaves Layer null on a view without a layer.
            boxSelectionIndicator.WantsLayer = true;
            // With InVisibleRect, AppKit ignores the rectangle passed in and tracks the view's
            // visible rectangle. The Bounds at setup time therefore need not be final.
            NSTrackingArea trackingArea = new NSTrackingArea(
                this.Bounds,
                NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveInKeyWindow|NSTrackingAreaOptions.InVisibleRect,
                this, null);
            this.AddTrackingArea(trackingArea);
            boxSelectionIndicator.Layer.BackgroundColor = Colors.AccentColor.CGColor;
            viewCommand.AddGestureRecognizer(new NSClickGestureRecognizer((r) => OnCommandViewClicked()));
        }

        protected override void SetBindings()
        {
            base.SetBindings();
            BindControl(lbl, vm => vm.Name);
            BindVisibility(boxSelectionIndicator, vm => vm.IsSelected);
        }
        #endregion

        #region Outlets
        [Outlet]
        NSBox boxSelectionIndicator { get; set; }

        [Outlet]
        NSTextField lbl { get; set; }

        [Outlet]
        ViewWithCommand viewCommand { get; set; }
        #endregion

        #region ReleaseOutlets
        void ReleaseDesignerOutlets()
        {
        }

        
        private async void OnCommandViewClicked() 
        {
            await Task.Delay(TimeSpan.FromSeconds(1));
        }
        #endregion
    }
}
