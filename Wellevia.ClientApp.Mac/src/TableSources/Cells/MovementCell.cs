/*
 * Shows one movement as a table row. Setup makes the title label bold 12pt, and the bindings put
 * the movement's title in that label and hand the row's command view the movement's navigate
 * command.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Binding.Binders;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    /// <summary>
    /// Row for a movement: bold title and a state icon on a view that also takes the favourite
    /// click.
    /// </summary>
    [Register("MovementCell")]
    public class MovementCell : BaseTableViewCell<MovementViewModel>
    {
        protected override void SetupCellView()
        {
            base.SetupCellView();

            // Set in code, not by binding, so every movement row gets the same fixed font.
            lbl.Font = NSFont.BoldSystemFontOfSize(12);
        }

        protected override void SetBindings()
        {
            using (var set = this.CreateBindingSet<MovementCell, MovementViewModel>())
            {
                BindControl(lbl, vm => vm.Title);
                // The command view, not the label, carries the navigate command, so clicks count
                // within that view's frame.
                BindControl(view, vm => vm.NavigateToMovementCommand);

                // Neither binding takes effect until the set is applied.
                set.Apply();
            }
        }

        [Outlet]
        NSTextField lbl { get; set; }

        [Outlet]
        ViewWithCommand view { get; set; }

        /// <summary>
        /// Each outlet is checked for null, so a repeated call or an unconnected outlet is skipped.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (lbl != null)
            {
                lbl.Dispose();
                lbl = null;
            }

            if (view != null)
            {
                view.Dispose();
                view = null;
            }
        }
    }
}
