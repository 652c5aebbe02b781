/*
 * Shows one context menu item as a table row. A ContextMenuItem supplies the title, the icon,
 * whether the divider under the row shows, and the OkCommand that the whole row runs when used.
 * The base cell calls SetBindings to connect these outlets, and ReleaseDesignerOutlets disposes
 * them.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Binding.Binders;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("ContextMenuCell")]
    public class ContextMenuCell : BaseTableViewCell<ContextMenuItem>
    {
        void Initialize()
        {
        }

        protected override void SetBindings()
        {
            using (var set = this.CreateBindingSet<ContextMenuCell, ContextMenuItem>())
            {
                BindControl(lbl, vm => vm.Title);

                BindImage(img, vm => vm.Icon);

                // The underline box is the divider between items, shown or hidden by the item's
                // IsDividerVisible.
                BindVisibility(boxUnderline, vm => vm.IsDividerVisible);
                BindControl(viewContent, vm => vm.OkCommand);

                set.Apply();
            }
        }

        [Outlet]
        NSBox boxUnderline { get; set; }

        [Outlet]
        NSImageView img { get; set; }

        [Outlet]
        NSTextField lbl { get; set; }

        [Outlet]
        ViewWithCommand viewContent { get; set; }

        /// <summary>
        /// Every outlet is disposed and cleared to null. The null checks let this run twice without
        /// touching a disposed object.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (boxUnderline != null)
            {
                boxUnderline.Dispose();
                boxUnderline = null;
            }

            if (img != null)
            {
                img.Dispose();
                img = null;
            }

            if (lbl != null)
            {
                lbl.Dispose();
                lbl = null;
            }

            if (viewContent != null)
            {
                viewContent.Dispose();
                viewContent = null;
            }
        }
    }
}
