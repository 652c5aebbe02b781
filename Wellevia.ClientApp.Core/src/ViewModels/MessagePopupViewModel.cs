/*
 * Holds a popup's image path, message, button texts and OK visibility; every setter and the only
 * constructor are private to the class.
 */
namespace Wellevia.ClientApp.Core.ViewModels
{
    public class MessagePopupViewModel : BasePopupViewModel
    {
        public string ImagePath { get; private set; }

        public string Message { get; private set; }

        public bool IsOkVisible { get; private set; }

        public string OkButtonText { get; private set; }

        public string CancelButtonText { get; private set; }

        private MessagePopupViewModel()
        {
        }
    }
}
