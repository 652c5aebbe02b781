/*
 * Shows one playlist as a table row when adding to a playlist: the row's single label, the outlet
 * lbl, is bound to the PlaylistInfoViewModel's Title through the base cell's binding helper.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Binding.Binders;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("AddToPlaylistCell")]
    public partial class AddToPlaylistCell : BaseTableViewCell<PlaylistInfoViewModel>
    {
        void Initialize()
        {
        }

        /// <summary>
        /// Runs when the base cell binds. The set is applied before the using block disposes it.
        /// </summary>
        protected override void SetBindings()
        {
            using (var set = this.CreateBindingSet<AddToPlaylistCell, PlaylistInfoViewModel>())
            {
                BindControl(lbl, vm => vm.Title);
                set.Apply();
            }
        }

        [Outlet]
        NSTextField lbl { get; set; }
    }
}
