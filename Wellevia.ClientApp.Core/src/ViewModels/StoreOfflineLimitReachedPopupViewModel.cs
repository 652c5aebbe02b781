using MvvmCross.Commands;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Resources;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Tells the user that the limit of scores stored offline is reached; OK closes it.
    /// </summary>
    public class StoreOfflineLimitReachedPopupViewModel : BasePopupViewModel
    {
        public StoreOfflineLimitReachedPopupViewModel(IMvxNavigationService navigationService) : base(AppResource.StoreOffline)
        {
            Message = AppResource.DynamicSeats_StoreOfflineIsNotAvailableMessage;
            OkCommand = new MvxAsyncCommand(() => navigationService.Close(this));
        }

        public string Message { get; }
    }
}
