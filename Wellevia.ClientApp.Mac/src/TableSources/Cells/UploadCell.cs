/*
 * Shows one upload as a library row with a content area that runs PreviewCommand, a menu button
 * that runs ShowContextMenuCommand, and a processing label. The library base cell's bindings come
 * first. IsAvailable lets the owner set the label's text.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Binding.Binders;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("UploadCell")]
    public class UploadCell : BaseLibraryCell<UploadsInfoViewModel>
    {
        void Initialize()
        {
        }

        /// <summary>
        /// Write-only. Any assigned value, true or false, sets the label to the Processing text
        /// from AppResource.
        /// </summary>
        public bool IsAvailable
        {
            set
            {
                lblProcessing.StringValue = AppResource.Processing;
            }
        }

        protected override void SetupCellView()
        {
            base.SetupCellView();
        }

        protected override void SetBindings()
        {
            // The base library bindings are made before this row's two command bindings.
            base.SetBindings();
            using (var set = this.CreateBindingSet<UploadCell, UploadsInfoViewModel>())
            {
                BindControl(contentView, vm => vm.PreviewCommand);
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
        WelleviaTextField lblProcessing { get; set; }

        /// <summary>
        /// Disposes and clears the content view and processing label outlets. The null checks keep
        /// a second call from disposing them twice.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (contentView != null)
            {
                contentView.Dispose();
                contentView = null;
            }

            if (lblProcessing != null)
            {
                lblProcessing.Dispose();
                lblProcessing = null;
            }
        }
    }
}
