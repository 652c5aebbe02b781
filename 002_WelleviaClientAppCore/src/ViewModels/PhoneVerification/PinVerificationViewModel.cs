using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Localization;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.PhoneVerification;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.PhoneVerification;
using Wellevia.PhoneValidation.Entity;
using Wellevia.PhoneValidation.Response;
using Wellevia.Platform.Contracts.ErrorHandling;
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
        }

        public string HeaderTitleText => Strings.PhoneVerification_HeaderTitle;
        public string TitleText => Strings.PhoneVerification_PinVerify_Title;
        public string DescriptionText => Strings.PhoneVerification_PinVerify_Description;
        public string SubmitBtnText => Strings.PhoneVerification_PinVerify_SubmitBtnText;
        public IEnumerable<LinkTextModel> SendAgainSource { get; private set; }
        public IEnumerable<LinkTextModel> PhoneReenterSource { get; private set; }

        public IMvxCommand ChangePhoneCommand { get; }
        public IMvxCommand SubmitCommand { get; }
        public IMvxCommand SendAgainCommand { get; }
        public IMvxCommand CancelCommand { get; }

        /// <summary>
        /// As on the phone screen, the PIN is only required for countries the service validates.
        /// For any other country Submit is always allowed.
        /// </summary>
        public bool CanSubmit => !_phoneVerificationService.IsValidCountryCode(_twoLetterCountryCode) || IsPinValid;
        public bool IsPinValid => !string.IsNullOrEmpty(_pinCode);

        public string PinCode { get => _pinCode; set => SetProperty(ref _pinCode, value); }
        public string PinCodeValidationMessage { get => _pinCodeValidationMessage; set => SetProperty(ref _pinCodeValidationMessage, value); }

        public override void Prepare(UserPhoneNumberModel parameter)
        {
            _twoLetterCountryCode = parameter.Country;
            _fullPhoneNumber = parameter.FullPhoneNumber;
        }

        /// <summary>
        /// The number is added only after the PIN has been accepted. A failure at either step
        /// leaves this screen open and puts the server's message on the PIN field.
        /// </summary>
        private async Task<bool> DoSubmitCommand()
        {
            using (ServiceContainer.Resolve<IDialogService>().ProgressHud())
            {
                var response = await _phoneVerificationService.VerifyPinCodeAsync(_fullPhoneNumber, PinCode, _twoLetterCountryCode);
                if (response.Code == TwoStepVerification.TwoStepSuccessCode)
                {
                    var addPhoneResult = await _phoneVerificationService.AddVerificationPhoneNumberAsync(_fullPhoneNumber, _twoLetterCountryCode);

                    if (addPhoneResult.Code == AddPhoneResponse.AddPhoneResponseCode.Success)
                    {
                        return await _navigationService.Close(this, PhoneVerificationResult.Success);
                    }
                    else
                    {
                        ApplyInputValidationMessage(nameof(PinCode), addPhoneResult);

                        return false;
                    }
                }
                else
                {
                    ApplyInputValidationMessage(nameof(PinCode), response);

                    return false;
                }
            }
        }

        /// <summary>
        /// This resends through the same check used before the first send. Success returns true
        /// without changing the screen or its messages.
        /// </summary>
        private async Task<bool> DoSendAgainCommand()
        {
            using (ServiceContainer.Resolve<IDialogService>().ProgressHud())
            {
                var canAddPhone = await _phoneVerificationService.SendCanVerificationPhoneNumberAsync(_fullPhoneNumber, _twoLetterCountryCode);
                if (canAddPhone.Code == PhoneField.DefaultSuccessCode)
                {
                    return true;
                }
                else
                {
                    ApplyInputValidationMessage(nameof(PinCode), canAddPhone);

                    return false;
                }
            }
        }

        /// <summary>
        /// This closes with WrongNumber, and the caller then closes itself as Skip. The second
        /// Close call here has no result.
        /// </summary>
        private async Task<bool> DoChangePhoneCommandAsync()
        {
            await _navigationService.Close(this, PhoneVerificationResult.WrongNumber);

            return await _navigationService.Close(this);
        }

        /// <summary>
        /// The Close task is not awaited, so the command finishes before navigation does.
        /// </summary>
        private void DoCancelCommand()
        {
            _navigationService.Close(this, PhoneVerificationResult.Skip);
        }
    }
}
