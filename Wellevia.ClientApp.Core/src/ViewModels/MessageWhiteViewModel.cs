/*
 * Holds the fixed content of a success or warning popup (its kind, title, message and button
 * labels), all set once by the constructor and exposed read-only for binding.
 */
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class MessageWhiteViewModel : BasePopupViewModel
    {
        public enum DialogType
        {
            Success,
            Warning
        }
        #region Fields

        private readonly DialogType _dialogType;
        private readonly string _message;
        private readonly string _continueLabel;
        private readonly string _cancelLabel;
        private readonly bool _isCancelButtonVisible;

        #endregion

        #region Constructor

        /// <summary>
        /// The cancel button shows only when cancelLabel is neither null nor empty, so leaving it
        /// out gives a one-button dialog; the title goes into the inherited Title.
        /// </summary>
        public MessageWhiteViewModel(DialogType dialogType, string title, string message, string continueLabel, string cancelLabel = null)
        {
            _dialogType = dialogType;
            Title = title;
            _message = message;
            _continueLabel = continueLabel;
            _cancelLabel = cancelLabel;
            _isCancelButtonVisible = !string.IsNullOrEmpty(cancelLabel);
        }

        #endregion


        #region Properties

        public DialogType CurrentDialogType => _dialogType;

        public string Message => _message;

        public string ContinueLabel => _continueLabel;

        public string CancelLabel => _cancelLabel;

        public bool IsCancelButtonVisible => _isCancelButtonVisible;

        #endregion
    }

}
