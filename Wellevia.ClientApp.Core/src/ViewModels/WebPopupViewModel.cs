/*
 * Popup view model that exposes a fixed URL and a cancel command completing the popup's
 * CompletionSource with false when one is set.
 */
namespace Wellevia.ClientApp.Core.ViewModels
{
    public class WebPopupViewModel : BasePopupViewModel
    {
        /// <summary>
        /// The title argument is not stored.
        /// </summary>
        public WebPopupViewModel(string url, string title)
        {
            Url = url;
            CancelCommand = new MvvmCross.Commands.MvxCommand(() => CompletionSource?.TrySetResult(false));
        }

        public string Url { get; }
    }
}
