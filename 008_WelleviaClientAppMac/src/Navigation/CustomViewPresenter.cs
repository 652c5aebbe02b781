using MvvmCross.Platforms.Mac.Presenters;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Navigator;

namespace Wellevia.ClientApp.Mac.Navigation
{
    /// <summary>
    /// Mac view presenter with forward navigation. Its async void helpers cannot be awaited by
    /// callers.
    /// </summary>
    public class CustomViewPresenter : MvxMacViewPresenter
    {
        public void GoForward()
        {
        }

        private async void MakeTabViewRoot(bool isForceUpdate = false)
        {
        }

        private async void ClearNavigationStack()
        {
        }
    }
}
