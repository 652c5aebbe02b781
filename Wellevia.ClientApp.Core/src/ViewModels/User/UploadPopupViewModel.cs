/*
 * Popup view model that gathers a title, artist and instruments for an upload. Each field is set
 * through SetValidatedProperty so its validation attributes are applied. Its commands complete the
 * popup's CompletionSource with true for save or false for cancel, which tells the awaiting caller
 * the outcome. Title is required; Artist and Instruments carry only a length rule of 1 to 512
 * characters.
 */
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.ViewModels.User
{
    public class UploadPopupViewModel : BasePopupViewModel
    {
        private string _title;

        private string _artist;
        private string _instruments;

        /// <summary>
        /// Saving ends the popup with true, cancelling with false.
        /// </summary>
        public UploadPopupViewModel()
        {
            // Completes with true whatever the field values are; TrySetResult ignores any later
            // completion, and nothing happens when no CompletionSource is set.
            OkCommand = new MvvmCross.Commands.MvxCommand(() => CompletionSource?.TrySetResult(true));
            CancelCommand = new MvvmCross.Commands.MvxCommand(() => CompletionSource?.TrySetResult(false));
        }


        [RequiredValidation("TitleIsRequired", MessageSeverity.Error, Order = 1)]
        [StringLengthValidation(1, 512, "NameLengthValidation", MessageSeverity.Error, Order = 2)]
        public string Title
        {
            get => _title;
            set => SetValidatedProperty(ref _title, value, nameof(Title));
        }

        /// <summary>
        /// Has no required attribute, so only the length rule applies to it.
        /// </summary>
        [StringLengthValidation(1, 512, "NameLengthValidation", MessageSeverity.Error, Order = 2)]
        public string Artist
        {
            get => _artist;
            set => SetValidatedProperty(ref _artist, value, nameof(Artist));
        }

        [StringLengthValidation(1, 512, "NameLengthValidation", MessageSeverity.Error, Order = 2)]
        public string Instruments
        {
            get => _instruments;
            set => SetValidatedProperty(ref _instruments, value, nameof(Instruments));
        }
    }
}
