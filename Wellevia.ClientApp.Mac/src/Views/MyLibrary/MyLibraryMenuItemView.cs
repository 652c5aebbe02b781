/*
 * Menu row of the user's library. The label shows the item's name, the separator hides while the
 * item is active, and a click runs the item's command with the tab type bound into MenuType.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Core.Models.MyLibrary;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    [Register("MyLibraryMenuItemView")]
    public partial class MyLibraryMenuItemView : BaseTableViewCell<MyLibraryMenuItem>
    {
        /// <summary>
        /// Write-only. Each set makes the click execute the item's command with the value
        /// captured at that moment. The tab type is therefore fixed when assigned, not read at
        /// click time.
        /// </summary>
        public UserTabType MenuType
        {
            set
            {
                // ViewModel is read at click time, so a row with no item or no command does
                // nothing. Each binding update replaces the command object.
                viewCommand.Command = new MvxCommand(() =>
                {
                    ViewModel?.Command?.Execute(value);
                });
            }
        }

        public bool IsActive
        {
            set
            {
                // An active row hides its separator; an inactive row shows it.
                boxSeparator.Hidden = value;
            }
        }

        protected override void SetBindings()
        {
            // Name is not a command member, so the WelleviaTextField binds its default value
            // rather than a Command.
            BindControl(lbl, vm => vm.Name);

            // These bindings target properties of the cell itself, so the setters above run
            // whenever TabType or IsActive changes on the item.
            var set = this.CreateBindingSet<MyLibraryMenuItemView, MyLibraryMenuItem>();
            set.Bind(this).For(nameof(MenuType)).To(vm => vm.TabType);
            set.Bind(this).For(nameof(IsActive)).To(vm => vm.IsActive);
            set.Apply();
        }

        [Outlet]
        NSBox boxSeparator { get; set; }

        [Outlet]
        NSImageView img { get; set; }

        [Outlet]
        WelleviaTextField lbl { get; set; }

        [Outlet]
        ViewWithCommand viewCommand { get; set; }

        /// <summary>
        /// Disposes and nulls each outlet that is still set.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (boxSeparator != null)
            {
                boxSeparator.Dispose();
                boxSeparator = null;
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

            if (viewCommand != null)
            {
                viewCommand.Dispose();
                viewCommand = null;
            }
        }
    }
}
