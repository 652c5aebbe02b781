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
using Wellevia.ClientApp.Mac.Tools.Helper;
using Wellevia.ClientApp.Mac.Views.MacViews;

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

            lbl.Font = WelleviaFonts.LatoBold(12);
        }

        protected override void SetBindings()
        {
            using (var set = this.CreateBindingSet<MovementCell, MovementViewModel>())
            {
                BindControl(lbl, vm => vm.TitleValue);
                // The same view shows the state icon, via WelleviaStateToIconConverter, and runs
                // FavoriteClick.
                BindImage(view, vm => vm.StateValue, () => new WelleviaStateToIconConverter());

                BindControl(view, vm => vm.FavoriteClick);

                set.Apply();
            }
        }

        [Outlet]
        NSTextField lbl { get; set; }

        [Outlet]
        ViewWithCommand view { get; set; }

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
