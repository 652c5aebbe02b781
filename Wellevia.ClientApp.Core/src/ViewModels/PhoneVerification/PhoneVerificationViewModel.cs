/*
 * Collects a phone number and its country, asks the server to send a PIN to it, and hands off to
 * the PIN screen before reporting the outcome to its caller. Prepare picks the locale's country
 * and fills the code, flag and ISO properties through SetPhoneCodeWithFlag. The country picker
 * command later replaces that country through the same method. The send command validates the
 * digits, requests a PIN for code plus digits and asks the user to confirm. It then awaits
 * PinVerificationViewModel and turns its result into Valid or Cancel. The outcome reaches the
 * caller through CloseCompletionSource, which the cancel path completes with null.
 */
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models.PhoneVerification;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.PhoneVerification;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;
using PhoneNumbers;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.ViewModels.PhoneVerification
{
    public partial class PhoneVerificationViewModel : MvxViewModel, IMvxViewModelResult<PhoneVerificationResult>
    {
        private readonly IPhoneVerificationService _phoneVerificationService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IDialogService _dialogService;
        private readonly IValidator _validator;

        private readonly IMvxLog _log;

        private readonly PhoneNumberUtil _phoneNumberUtil;

        /// <summary>
        /// The selected country, set by Prepare and replaced by the picker. Its IsoTwoLetterCode
        /// drives CanSend and is passed on to the PIN screen.
        /// </summary>
        private CountryPhoneInfo _countryPhoneInfo;

        private string _phone;
        private string _phoneValidationMessage;

        private string _phoneCountryCode;
        private string _moji;
        private string _countryIsoCode;

        public PhoneVerificationViewModel(
            IPhoneVerificationService phoneVerificationService,
            IMvxNavigationService mvxNavigationService,
            IUserProfileManager userProfileManager,
            IDialogService dialogService,
            IValidator validator,
            IMvxLog log)
        {
            _phoneVerificationService = phoneVerificationService;
            _navigationService = mvxNavigationService;
            _userProfileManager = userProfileManager;
            _dialogService = dialogService;
            _validator = validator;

            _log = log;
            _phoneNumberUtil = PhoneNumberUtil.GetInstance();

            SendCommand = new MvxAsyncCommand(DoSendCommandAsync);
            ShowCountryCodeListCommand = new MvxAsyncCommand(DoShowCountryCodeListCommandAsync);
            CancelCommand = new MvxAsyncCommand(DoCancelCommandAsync);
        }

        #region Properties
        /// <summary>
        /// True when the service rejects the current country's ISO code, whatever the digits are,
        /// or when any digits have been typed. An empty Phone with an accepted country gives false,
        /// and so does CanSend.
        /// </summary>
        private bool PhoneInputIsValid
        {
            get
            {
                return !_phoneVerificationService.IsValidCountryCode(_countryPhoneInfo.IsoTwoLetterCode) ||
                    (!string.IsNullOrEmpty(_phone) && _phone.Length > 0);
            }
        }

        /// <summary>
        /// Completed by this screen with its outcome: null from cancel, or Valid or Cancel after
        /// the PIN screen. The send path uses it without a null check, so it must be set before a
        /// PIN result comes back.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public IMvxCommand SendCommand { get; }
        public IMvxCommand ShowCountryCodeListCommand { get; }
        public IMvxCommand CancelCommand { get; }

        public string HeaderTitleText => AppResource.PhoneVerification_PhoneVerification;
        public string TitleText => AppResource.PhoneVerification_EnterYourPhone;
        public string FirstDescriptionText => AppResource.PhoneVerification_PleaseEnterYourPhoneToReceivePin;
        public string SecondDescriptionText => AppResource.PhoneVerification_WeWontUseYourPhone;
        public string FooterText => AppResource.PhoneVerification_ToAccessscoreVerifyPhone;
        public string SendButtonText => AppResource.PhoneVerification_Send;

        /// <summary>
        /// The pattern accepts one or more digits and nothing else, so a plus sign, space or dash
        /// fails with the ThatIsNotRealNumber message.
        /// </summary>
        [RegexValidation("PhoneVerification_ThatIsNotRealNumber", "^[\\d]+$", MessageSeverity.Error, Order = 1)]
        public string Phone { get => _phone; set { if (SetProperty(ref _phone, value)) RaisePropertyChanged(nameof(CanSend)); } }
        /// <summary>
        /// Country code text and digits are joined with no separator. With PhoneCountryCode "+44"
        /// and Phone "7700900123" it gives "+447700900123". This string goes both to the server and
        /// to the PIN screen.
        /// </summary>
        public string FullPhone => $"{_phoneCountryCode}{_phone}";

        public string PhoneCountryCode { get => _phoneCountryCode; set => SetProperty(ref _phoneCountryCode, value); }
        public string CountryIsoCode { get => _countryIsoCode; set => SetProperty(ref _countryIsoCode, value); }

        public bool CanSend => PhoneInputIsValid;

        public string Moji { get => _moji; set => SetProperty(ref _moji, value); }

        public string PhoneValidationMessage { get => _phoneValidationMessage; set => SetProperty(ref _phoneValidationMessage, value); }
        #endregion

        #region Lifecycle
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
        }

        public override void Prepare()
        {
            _countryPhoneInfo = _phoneVerificationService.GetLocaleCountryCode();

            SetPhoneCodeWithFlag(_countryPhoneInfo);

            // When the service rejects the locale's ISO code, Phone is prefilled with that
            // country's formatted code. Setting it through the property also raises CanSend.
            if (!_phoneVerificationService.IsValidCountryCode(_countryPhoneInfo.IsoTwoLetterCode))
            {
                Phone = _countryPhoneInfo.FormattedPhoneCode;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Completes the caller's result with null before closing. The null-conditional skips that
        /// step when no completion source was set.
        /// </summary>
        private async Task<bool> DoCancelCommandAsync()
        {
            CloseCompletionSource?.TrySetResult(null);
            return await _navigationService.Close(this);
        }

        private async Task<bool> DoShowCountryCodeListCommandAsync()
        {
            // Awaits the picker's CountryPhoneInfo result, then looks the country up again by its
            // ISO code, so the stored info comes from the service rather than from the picker.
            var viewModel = await _navigationService.Navigate<CountryCodeListViewModel, CountryPhoneInfo>();
            var countryCode = viewModel.IsoTwoLetterCode;

            var countryPhoneInfo = _phoneVerificationService.GetCountryPhoneInfo(countryCode);
            // On a failed lookup the earlier country stays selected, and the command reports false
            // after the error dialog.
            if (countryPhoneInfo == null)
            {
                await _dialogService.ShowError(AppResource.SomethingWentWrong);
                return false;
            }

            _countryPhoneInfo = countryPhoneInfo.Value;
            SetPhoneCodeWithFlag(_countryPhoneInfo);

            return true;
        }

        private async Task<bool> DoSendCommandAsync()
        {
            // Validation runs before the spinner, so a bad Phone only sets the field message and
            // no request is made.
            if (!_validator.IsValid(this))
            {
                PhoneValidationMessage = _validator.GetValidationErrorForField(nameof(Phone));
                return false;
            }

            // The spinner stays up for the whole flow, including the confirm alert and the PIN
            // screen, because both are awaited inside this block.
            await _dialogService.ShowSpinner();
            try
            {
                var canAddPhone = await _phoneVerificationService.RequestPinCode(FullPhone);
                // A refused number keeps this screen open with the server's message on the Phone
                // field.
                if (canAddPhone.IsValid)
                {
                    PhoneValidationMessage = null;

                    // Declining this alert returns false with the field message already cleared,
                    // which leaves the screen open for another attempt. The finally block still
                    // removes the spinner.
                    var alertResult = await _dialogService.ShowAsync($"{AppResource.PhoneVerification_WeveSentYouPinPleaseEnterPin} {FullPhone}",
                        AppResource.Confirmation, AppResource.Ok, AppResource.Cancel);

                    if (alertResult == true)
                    {
                        var viewModel = await _navigationService.Navigate<PinVerificationViewModel, UserPhoneNumberModel, PhoneVerificationResult>(
                            new UserPhoneNumberModel(FullPhone, null, _countryPhoneInfo.IsoTwoLetterCode));

                        // Any PIN result other than Valid, including ChangePhone and a cancelled
                        // unset result, closes this screen as Cancel.
                        if (viewModel == PhoneVerificationResult.Valid)
                        {
                            CloseCompletionSource.TrySetResult(PhoneVerificationResult.Valid);
                            return await _navigationService.Close(this);
                        }
                        else
                        {
                            CloseCompletionSource.TrySetResult(PhoneVerificationResult.Cancel);
                            return await _navigationService.Close(this);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // The server's text is used when present; the generic failure text is used
                    // only when ErrorText is null.
                    PhoneValidationMessage = canAddPhone.ErrorText ?? AppResource.PhoneVerification_PhoneValidationFailed;
                }
            }
            finally
            {
                // Runs on every exit from the try, including the returns after closing and any
                // exception from the service or from navigation.
                await _dialogService.HideSpinner();
            }

            // Reached only when the server refused the number.
            return false;
        }

        /// <summary>
        /// CanSend depends on the country as well as on Phone, so it is raised by hand here when
        /// the country changes, as Phone's setter raises it when the digits change.
        /// </summary>
        private void SetPhoneCodeWithFlag(CountryPhoneInfo countryPhoneInfo)
        {
            PhoneCountryCode = countryPhoneInfo.FormattedPhoneCode;
            Moji = countryPhoneInfo.FlagMoji;
            CountryIsoCode = countryPhoneInfo.IsoTwoLetterCode;

            RaisePropertyChanged(nameof(CanSend));
        }
        #endregion
    }
}
