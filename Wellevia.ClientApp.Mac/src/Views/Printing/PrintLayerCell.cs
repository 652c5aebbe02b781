using AppKit;
using Foundation;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
    [Register("PrintLayerCell")]
    public partial class PrintLayerCell : BaseTableViewCell<PrintLayerItemModel>
    {
        public override void MouseDown(NSEvent theEvent)
        {
        }

        protected override void SetBindings()
        {
            BindControl(lblTitle, vm => vm.Title);
            BindControl(lblNumber, vm => vm.Order);
            // The mark follows the item's choice, whichever control made it.
            BindVisibility(boxCheckMarkSelectAll, vm => vm.IsSelected);
        }

        protected override void SetupCellView()
        {
            base.SetupCellView();

            viewCommand.Identifier = "PRINT_LAYER";
            // A click runs the item's Click, which toggles the layer and tells the list. After the
            // toggle, the box's visibility is resynced to the new IsChecked value.
            viewCommand.Callback = (view) =>
            {
                ViewModel.Click.Execute(null);
                boxCheckMarkSelectAll.Hidden = !ViewModel.IsSelected;
            };

            // The initial state follows the model: the mark shows only when IsChecked is true.
            // This reads DataContext, so the model must be set before the cell is attached.
            boxCheckMarkSelectAll.Hidden = !(ViewModel?.IsSelected ?? false);
            // Including the layer's order gives each row a distinct accessibility identifier.
            boxCheckMarkSelectAll.AccessibilityIdentifier = $"layerItem_{ViewModel?.Order}";
        }

        [Outlet]
        NSBox boxCheckMarkSelectAll { get; set; }

        [Outlet]
        NSTextField lblNumber { get; set; }

        [Outlet]
        NSTextField lblTitle { get; set; }

        [Outlet]
        ViewWithCommand viewCommand { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (boxCheckMarkSelectAll != null)
            {
                boxCheckMarkSelectAll.Dispose();
                boxCheckMarkSelectAll = null;
            }

            if (lblNumber != null)
            {
                lblNumber.Dispose();
                lblNumber = null;
            }

            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }

            if (viewCommand != null)
            {
                viewCommand.Dispose();
                viewCommand = null;
            }
        }
    }
}
