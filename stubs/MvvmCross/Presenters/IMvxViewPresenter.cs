// Stand-in for MvvmCross (not served): the seam between the navigation service and the platform,
// which shows, closes and rearranges the views of view models (implemented by the host platform).
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    public interface IMvxViewPresenter
    {
        /// <summary>Shows the view of the request's view model; true when it was shown.</summary>
        Task<bool> Show(MvxViewModelRequest request);

        /// <summary>Closes the view of the view model; true when it was closed.</summary>
        Task<bool> Close(IMvxViewModel viewModel);

        Task<bool> ChangePresentation(MvxPresentationHint hint);
    }
}
