/*
 * Shows one choice in a sort menu as a table row, bound to a ContextMenuItem for its title, icon,
 * divider and the OkCommand run when the row is used. The owner marks the current choice through
 * IsSelected, which recolours the underline and the title.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Binding.Binders;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("SortMenuItemCell")]
    public class SortMenuItemCell : BaseTableViewCell<ContextMenuItem>
    {
        void Initialize()
        {
        }

        protected override void SetBindings()
        {
            using (var set = this.CreateBindingSet<SortMenuItemCell, ContextMenuItem>())
            {
                BindControl(lbl, vm => vm.Title);

                BindImage(img, vm => vm.Icon);
             
                // The divider box is shown by IsDividerVisible, while its fill colour is set
                // separately by IsSelected.
                BindVisibility(boxUnderline, vm => vm.IsDividerVisible);
                BindControl(viewContent, vm => vm.OkCommand);

                set.Apply();
            }
        }

        /// <summary>
        /// Write-only. True colours both the underline and the title DarkBlue. False gives the
        /// underline DarkBlueGrey and the title BluishGrey. Nothing stores the value, so the
        /// colours last only until the next assignment.
        /// </summary>
        public bool IsSelected
        {
            set
            {
                boxUnderline.FillColor = value ? Colors.DarkBlue : Colors.DarkBlueGrey;
                lbl.TextColor = value ? Colors.DarkBlue : Colors.BluishGrey;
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
        /// Disposes each outlet and clears it, and the null checks make a repeat call harmless.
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
