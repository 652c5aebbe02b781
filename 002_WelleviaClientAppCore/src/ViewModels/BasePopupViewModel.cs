using System.Threading.Tasks;
using MvvmCross.Commands;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Base for confirm/cancel pop-ups; subclasses set the OK and Cancel commands.
    /// </summary>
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

        /// <summary>
        /// Lets a caller await the pop-up's boolean result.
        /// </summary>
        public TaskCompletionSource<bool> CompletionSource { get; set; }

        #endregion
    }
}
