/*
 * Takes the phone number and country code handed over in Prepare, lets the user type the PIN that
 * was sent, and submits both to the phone verification service. A result with no error code and an
 * unused number closes the screen with Valid. Any other result keeps the screen open with a
 * message on the PIN field. The links below the field either request another PIN for the same
 * number or close with ChangePhone, and cancel closes with Cancel. The dialog service for the
 * spinner is resolved from the IoC container inside each command rather than injected.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.PhoneVerification;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.PhoneVerification;
using PhoneNumbers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.ViewModels.PhoneVerification
{
    public partial class PinVerificationViewModel : MvxViewModel<UserPhoneNumberModel, PhoneVerificationResult>
    {
        private readonly IPhoneVerificationService _phoneVerificationService;
        private readonly IMvxNavigationService _navigationService;

        /// <summary>
        /// Both are set once in Prepare from the incoming model and reused by submit and resend, so
        /// they are null if those commands run before Prepare.
        /// </summary>
        private string _twoLetterCountryCode;
        private string _fullPhoneNumber;
        private string _pinCode;
        private string _pinCodeValidationMessage;

        public PinVerificationViewModel(IPhoneVerificationService phoneVerificationService, IMvxNavigationService mvxNavigationService)
        {
            _navigationService = mvxNavigationService;
            _phoneVerificationService = phoneVerificationService;

            SubmitCommand = new MvxAsyncCommand(DoSubmitCommand);
            SendAgainCommand = new MvxAsyncCommand(DoSendAgainCommand);
            ChangePhoneCommand = new MvxAsyncCommand(DoChangePhoneCommandAsync);
            CancelCommand = new MvxCommand(DoCancelCommand);

            // The links under the PIN field: one sends the PIN again, the other goes back to change
            // the number.
            SendAgainSource = new List<LinkTextModel>
            {
                new LinkTextModel { Text = AppResource.PhoneVerification_DidntReceivePin },
                new LinkTextModel { Text = AppResource.PhoneVerification_SendAgain, Command = SendAgainCommand }
            };
            PhoneReenterSource = new List<LinkTextModel>
            {
                new LinkTextModel { Text = AppResource.PhoneVerification_NotYou },
                new LinkTextModel { Text = AppResource.PhoneVerification_Reenter, Command = ChangePhoneCommand }
            };
        }

        public string HeaderTitleText => AppResource.PhoneVerification_PhoneVerification;
        public string TitleText => AppResource.PhoneVerification_EnterPin;
        public string DescriptionText => AppResource.PhoneVerification_WeveSentYouPinPleaseEnterPin;
        public string SubmitBtnText => AppResource.PhoneVerification_Submit;
        /// <summary>
        /// Only the second item in each list carries a command; the first is plain text.
        /// </summary>
        public IEnumerable<LinkTextModel> SendAgainSource { get; private set; }
        public IEnumerable<LinkTextModel> PhoneReenterSource { get; private set; }

        public IMvxCommand ChangePhoneCommand { get; }
        public IMvxCommand SubmitCommand { get; }
        public IMvxCommand SendAgainCommand { get; }
        public IMvxCommand CancelCommand { get; }

        /// <summary>
        /// True when the service rejects the ISO code, whether or not a PIN was typed, or when any
        /// PIN text is present. With an accepted code and an empty PinCode it is false.
        /// </summary>
        public bool CanSubmit => !_phoneVerificationService.IsValidCountryCode(_twoLetterCountryCode) || IsPinValid;
        public bool IsPinValid => !string.IsNullOrEmpty(_pinCode);

        /// <summary>
        /// The setter raises CanSubmit because that property is computed from the PIN and would not
        /// notify on its own.
        /// </summary>
        public string PinCode { get => _pinCode; set { if (SetProperty(ref _pinCode, value)) RaisePropertyChanged(nameof(CanSubmit)); } }
        public string PinCodeValidationMessage { get => _pinCodeValidationMessage; set => SetProperty(ref _pinCodeValidationMessage, value); }

        public override void Prepare(UserPhoneNumberModel parameter)
        {
            _twoLetterCountryCode = parameter.CountryCode;
            _fullPhoneNumber = parameter.PhoneNumber;
        }

        /// <summary>
        /// The server adds the number only when it accepts the PIN. A failure leaves this screen
        /// open and puts the server's message on the PIN field.
        /// </summary>
        private async Task<bool> DoSubmitCommand()
        {
            var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            await dialogService.ShowSpinner();
            try
            {
                var addPhoneResult = await _phoneVerificationService.UpdatePhoneNumber(new UserPhoneNumberModel(_fullPhoneNumber, PinCode, _twoLetterCountryCode));

                // Both conditions are needed. A used number, or any ErrorCode, counts as a failure
                // even when the other condition passes.
                if (!addPhoneResult.PhoneNumberUsed && addPhoneResult.ErrorCode == null)
                {
                    return await _navigationService.Close(this, PhoneVerificationResult.Valid);
                }
                else
                {
                    // A used number takes precedence over any server text. Otherwise ErrorText is
                    // shown, and InvalidPin only when ErrorText is null. For example,
                    // PhoneNumberUsed true with an ErrorText still shows the already-used message.
                    PinCodeValidationMessage = addPhoneResult.PhoneNumberUsed
                        ? AppResource.PhoneVerification_PhoneNumberAlreadyUsed
                        : addPhoneResult.ErrorText ?? AppResource.PhoneVerification_InvalidPin;

                    return false;
                }
            }
            finally
            {
                // Runs on every exit, so the spinner is also hidden after the successful close.
                await dialogService.HideSpinner();
            }
        }

        private async Task<bool> DoSendAgainCommand()
        {
            var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            await dialogService.ShowSpinner();
            try
            {
                // Requests a new PIN for the number stored in Prepare, not for anything typed on
                // this screen.
                var canAddPhone = await _phoneVerificationService.RequestPinCode(_fullPhoneNumber);
                if (canAddPhone.IsValid)
                {
                    // Success changes nothing on screen, so a message left by an earlier failure
                    // stays on the PIN field.
                    return true;
                }
                else
                {
                    PinCodeValidationMessage = canAddPhone.ErrorText ?? AppResource.PhoneVerification_PhoneValidationFailed;

                    return false;
                }
            }
            finally
            {
                await dialogService.HideSpinner();
            }
        }

        /// <summary>
        /// This closes with ChangePhone, and the caller then closes itself as Cancel. The second
        /// Close call here has no result.
        /// </summary>
        private async Task<bool> DoChangePhoneCommandAsync()
        {
            await _navigationService.Close(this, PhoneVerificationResult.ChangePhone);

            return await _navigationService.Close(this);
        }

        private void DoCancelCommand()
        {
            // The returned task is not awaited because this is a synchronous command. The caller
            // receives Cancel as this screen's result.
            _navigationService.Close(this, PhoneVerificationResult.Cancel);
        }
    }
}
