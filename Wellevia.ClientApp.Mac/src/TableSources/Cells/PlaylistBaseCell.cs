/*
 * Abstract base for music item cells. Its bindings call the library cell's bindings, so each
 * subclass gets the cover, title and artist view.
 */
using AppKit;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    public abstract class PlaylistBaseCell : BaseLibraryCell<MusicItemViewModel>
    {

        void Initialize()
        {
        }

        protected override void SetBindings()
        {
            base.SetBindings();
        }
    }
}
