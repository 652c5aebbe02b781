/*
 * Shows a playlist row for editing, built on the playlist bindings made by PlaylistBaseCell. While
 * IsEditing is true it shows a check container. The check button runs SelectItemCommand and takes
 * its image from CheckIconName.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using MvvmCross.Platforms.Mac.Binding.Binders;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("PlaylistEditCell")]
    public class PlaylistEditCell : PlaylistBaseCell
    {
        void Initialize()
        {
        }

        protected override void SetupCellView()
        {
            base.SetupCellView();
        }

        protected override void SetBindings()
        {
            // The base bindings go first, then the editing controls are added.
            base.SetBindings();
            using (var set = this.CreateBindingSet<PlaylistEditCell, PlaylistInfoViewModel>())
            {
                // Both views follow IsEditing. The content view's binding passes true as an extra
                // argument to the base helper.
                BindVisibility(viewCheckContainer, vm => vm.IsEditing);
                BindVisibility(viewContent, vm => vm.IsEditing, true);

                BindControl(btnCheck, vm => vm.SelectItemCommand);

                BindImage(btnCheck, vm => vm.CheckIconName);

                set.Apply();
            }
        }

        [Outlet]
        NSButton btnCheck { get; set; }

        [Outlet]
        NSView viewCheckContainer { get; set; }

        [Outlet]
        NSView viewContent { get; set; }

        /// <summary>
        /// Disposes each of the three outlets and clears its reference, so a repeat call skips it.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnCheck != null)
            {
                btnCheck.Dispose();
                btnCheck = null;
            }

            if (viewCheckContainer != null)
            {
                viewCheckContainer.Dispose();
                viewCheckContainer = null;
            }

            if (viewContent != null)
            {
                viewContent.Dispose();
                viewContent = null;
            }
        }
    }
}
