using AppKit;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Binding.Converters;
using Wellevia.Core.Contracts.Utils;
using Wellevia.ClientApp.Core.Converters;
using Wellevia.ClientApp.Core.Enums;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Tools.Helper;
using Wellevia.PlatformInterface.Download;
using Wellevia.PlatformInterface.Download.Unzip;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("OfflineCell")]
    public partial class OfflineCell : BaseLibraryCell<OfflineItemViewModel>
    {
        /// <summary>
        /// Download row for an offline item: status text, a downloaded arrow, and a click area.
        /// </summary>
        void Initialize()
        {
        }

        protected override void SetupCellView()
        {
            base.SetupCellView();

            lblStatus.Font = WelleviaFonts.LatoSemiBold(12);
            lblStatus.TextColor = WelleviaColors.SmoothMoss;
            // Shows the in-queue text until the bound Status value replaces it, so a freshly shown
            // row is not blank.
            lblStatus.StringValue = OfflineItemDownloadStatus.InQueue.ToFriendlyValue();
        }

        protected override void SetBindings()
        {
            using (var set = this.CreateBindingSet<OfflineCell, OfflineItemViewModel>())
            {
                BindControl(lblStatus, vm => vm.Status, () => new DownloadStatusToStringValueConverter());
                // Downloaded maps to the On state and not downloaded to Mixed, not Off.
                BindControl(viewArrow, vm => vm.IsDownloaded, () => new ToStateValueConverter(NSCellStateValue.On, NSCellStateValue.Mixed));

                BindControl(contentView, vm => vm.ClickCommand);

                set.Apply();
            }
        }

        [Outlet]
        ViewWithCommand contentView { get; set; }

        [Outlet]
        NSTextField lblStatus { get; set; }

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
        }
    }
}
