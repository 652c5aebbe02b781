/*
 * Gives popup view models an optional title, Ok and Cancel commands that the subclass or caller
 * assigns, an empty OnCancel hook for subclasses to override, and a TaskCompletionSource<bool>
 * that carries the popup's result to whoever awaits it. Each presenter property asks the IoC
 * container on every read and returns null when that service is not registered.
 */
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Presenters;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public abstract class BasePopupViewModel : BaseViewModel
    {
        protected BasePopupViewModel()
        {
        }

        protected BasePopupViewModel(string title)
        {
            Title = title;
        }

        #region Commands

        public IMvxCommand OkCommand { get; set; }

        public IMvxCommand CancelCommand { get; set; }

        protected virtual void OnCancel()
        {
        }

        public TaskCompletionSource<bool> CompletionSource { get; set; }

        /// <summary>
        /// What the pop-up's view presents further screens, views and pop-ups with.
        /// </summary>
        public IMvxNavigationService ViewControllerPresenter => Mvx.IoCProvider.TryResolve(out IMvxNavigationService navigationService) ? navigationService : null;

        public IMvxViewPresenter ViewPresenter => Mvx.IoCProvider.TryResolve(out IMvxViewPresenter viewPresenter) ? viewPresenter : null;

        public Services.IDialogService PopupPresenter => Mvx.IoCProvider.TryResolve(out Services.IDialogService dialogService) ? dialogService : null;

        #endregion
    }
}
