/*
 * Shows one offline item as a library row. The row has a status line, a download-state arrow
 * button, a content area that runs SelectCommand, and a menu button that runs
 * ShowContextMenuCommand. SetupCellView styles the status label and fills its first text.
 * SetBindings then adds the Status, IsDownloaded and command bindings after the ones the library
 * base cell makes.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Binding.Converters;
using Wellevia.ClientApp.Core.Converters;
using Wellevia.ClientApp.Core.Enums;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("OfflineCell")]
    public partial class OfflineCell : BaseLibraryCell<OfflineItemViewModel>
    {
        void Initialize()
        {
        }

        protected override void SetupCellView()
        {
            base.SetupCellView();

            // The status text is set in the 12-point system font and the GreenEvsanor colour.
            lblStatus.Font = NSFont.SystemFontOfSize(12);
            lblStatus.TextColor = Colors.GreenEvsanor;
            // Shows the item's state, or the in-queue text until the bound Status value replaces
            // it, so a freshly shown row is not blank; a row shown again keeps its item's state.
            lblStatus.StringValue = ViewModel?.Status ?? AppResource.DownloadStatus_Pending;
        }

        protected override void SetBindings()
        {
            // The base library bindings are made first, then this row's own bindings.
            base.SetBindings();
            using (var set = this.CreateBindingSet<OfflineCell, OfflineItemViewModel>())
            {
                BindControl(lblStatus, vm => vm.Status);
                // IsDownloaded sets the arrow button's cell state through a converter, which is
                // given On and Mixed as the two states it can produce.
                BindControl(viewArrow, vm => vm.IsDownloaded, () => new ToStateValueConverter(NSCellStateValue.On, NSCellStateValue.Mixed));

                BindControl(contentView, vm => vm.SelectCommand);
                BindControl(viewActionContainer, vm => vm.ShowContextMenuCommand);

                set.Apply();
            }
        }

        [Outlet]
        ViewWithCommand contentView { get; set; }

        /// <summary>
        /// The row's menu button.
        /// </summary>
        [Outlet]
        ViewWithCommand viewActionContainer { get; set; }

        [Outlet]
        NSTextField lblStatus { get; set; }

        [Outlet]
        NSButton viewArrow { get; set; }

        /// <summary>
        /// Disposes each listed outlet and sets it to null, so a repeat call finds null and skips
        /// it.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (contentView != null)
            {
                contentView.Dispose();
                contentView = null;
            }

            if (lblStatus != null)
            {
                lblStatus.Dispose();
                lblStatus = null;
            }

            if (viewArrow != null)
            {
                viewArrow.Dispose();
                viewArrow = null;
            }
        }
    }
}
