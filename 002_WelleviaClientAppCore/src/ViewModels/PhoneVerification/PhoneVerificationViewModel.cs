using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Factories;
using Wellevia.ClientApp.Core.Localization;
using Wellevia.ClientApp.Core.Models.PhoneVerification;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.PhoneVerification;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;
using Wellevia.ClientApp.Core.ViewModels.Nujourney;
using Wellevia.PhoneValidation.Entity;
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

            // Registers this instance so that Validate(this) checks the attribute rules on its
            // properties, such as the regex on Phone.
            _validator.Add(this);
        }

        #region Properties
        /// <summary>
        /// Send is allowed when the selected country is not one the service validates, or when some
        /// digits have been typed. The Length check repeats the emptiness test and adds no further
        /// rule.
        /// </summary>
        private bool PhoneInputIsValid
        {
            get
            {
                return !_phoneVerificationService.IsValidCountryCode(_countryPhoneInfo.TwoLetterCountryCode) ||
                    (!_phone?.IsNullOrEmpty() == true && _phone.Length > 0);
            }
        }

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public IMvxCommand SendCommand { get; }
        public IMvxCommand ShowCountryCodeListCommand { get; }
        public IMvxCommand CancelCommand { get; }

        public string HeaderTitleText => Strings.PhoneVerification_HeaderTitle;
        public string TitleText => Strings.PhoneVerification_Title;
        public string FirstDescriptionText => Strings.PhoneVerification_FirstDescription;
        public string SecondDescriptionText => Strings.PhoneVerification_SecondDescription;
        public string FooterText => Strings.PhoneVerification_Footer;
        public string SendButtonText => Strings.PhoneVerification_SendButtonText;

        /// <summary>
        /// Only digits pass, so the prefix belongs in PhoneCountryCode and not in Phone. A Phone
        /// prefilled with a prefix containing "+" would fail this rule on Send.
        /// </summary>
        [RegexValidation("PhoneVerification_ThatIsNotRealNumber", "^[\\d]+$", MessageSeverity.Error, Order = 1)]
        public string Phone { get => _phone; set => SetProperty(ref _phone, value); }
        /// <summary>
        /// The country prefix and the typed digits are joined without a separator. With a prefix
        /// "+44" and digits "7700900123" this gives "+447700900123", and that string is what gets
        /// sent and shown in the confirmation.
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

            // The view model is disposed together with its view, so it must not be reused after
            // ViewDestroy.
            Dispose();
        }

        /// <summary>
        /// Seeds the screen from the device locale before the view appears. For a country the
        /// service does not validate, the prefix is copied into Phone, so the field starts
        /// non-empty and CanSend is already true.
        /// </summary>
        public override void Prepare()
        {
            _countryPhoneInfo = _phoneVerificationService.GetLocaleCountryCode();

            SetPhoneCodeWithFlag(_countryPhoneInfo);

            if (!_phoneVerificationService.IsValidCountryCode(_countryPhoneInfo.TwoLetterCountryCode))
            {
                Phone = _countryPhoneInfo.FormattedPhonePrefix;
            }
        }
        #endregion

        #region Methods
        private async Task<bool> DoCancelCommandAsync()
        {
            // TrySetResult is used so that completing the source a second time does not throw.
            CloseCompletionSource?.TrySetResult(null);
            return await _navigationService.Close(this);
        }

        /// <summary>
        /// A country code the service cannot resolve leaves the current country unchanged and shows
        /// a generic error.
        /// </summary>
        private async Task<bool> DoShowCountryCodeListCommandAsync()
        {
            var viewModel = await _navigationService.Navigate<CountryCodeListViewModel, CountryPhoneInfo>();
            var countryCode = viewModel.PhoneCountryCode;

            var countryPhoneInfo = _phoneVerificationService.GetCountryPhoneInfo(countryCode);
            if (countryPhoneInfo == null)
            {
                _dialogService.ShowErrorAlert(Strings.Error_Default_Message, Strings.Error_Default_Title);
                return false;
            }

            _countryPhoneInfo = countryPhoneInfo;
            SetPhoneCodeWithFlag(_countryPhoneInfo);

            return true;
        }

        /// <summary>
        /// The order is: local validation, then the server check, then user confirmation, then the
        /// PIN screen. Any step that fails returns false and keeps this screen open.
        /// </summary>
        private async Task<bool> DoSendCommandAsync()
        {
            _validator.Validate(this);

            if (await _validator.HasMessagesAsync())
                return false;

            // The progress HUD stays up for the whole flow, including the confirm alert and the
            // PIN screen, because both are awaited inside this using block.
            using (_dialogService.ProgressHud())
            {
                var canAddPhone = await _phoneVerificationService.SendCanVerificationPhoneNumberAsync(FullPhone, _countryPhoneInfo.TwoLetterCountryCode);
                // A non-success code falls through and returns false with no message shown. Server
                // messages are only applied on the success path below.
                if (canAddPhone.Code == PhoneField.DefaultSuccessCode)
                {
                    // A success response may still carry messages for the Phone field. Any that do
                    // block the rest of the flow.
                    ApplyInputValidationMessage(nameof(Phone), canAddPhone);

                    if (await _validator.HasMessagesAsync())
                        return false;

                    var alertService = _dialogService.CreateAlertViewModelBuilder()
                        .SetTitle(Strings.Confirm_Title)
                        .SetMessage($"{Strings.PhoneVerification_AlertMessage} {FullPhone}")
                        .Build();

                    var alertResult = await _navigationService.Navigate<AlertViewModel, AlertViewModelBuilder, bool>(alertService);

                    if (alertResult)
                    {
                        var viewModel = await _navigationService.Navigate<PinVerificationViewModel, UserPhoneNumberModel, PhoneVerificationResult>(
                            new UserPhoneNumberModel(FullPhone, _countryPhoneInfo.TwoLetterCountryCode));

                        // Any PIN result other than Success, including WrongNumber and a cancelled
                        // null result, closes this screen as Skip.
                        if (viewModel == PhoneVerificationResult.Success)
                        {
                            // CloseCompletionSource is dereferenced here without a null check,
                            // unlike in cancel, so a caller has to set it before this path runs.
                            CloseCompletionSource.TrySetResult(PhoneVerificationResult.Success);
                            return await _navigationService.Close(this);
                        }
                        else
                        {
                            CloseCompletionSource.TrySetResult(PhoneVerificationResult.Skip);
                            return await _navigationService.Close(this);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// CanSend depends on the country as well as on Phone, so it is raised by hand here.
        /// Nothing raises it when Phone changes.
        /// </summary>
        private void SetPhoneCodeWithFlag(CountryPhoneInfo countryPhoneInfo)
        {
            PhoneCountryCode = countryPhoneInfo.FormattedPhonePrefix;
            Moji = countryPhoneInfo.Flag;
            CountryIsoCode = countryPhoneInfo.IsoCountryCode;

            RaisePropertyChanged(nameof(CanSend));
        }
        #endregion
    }
}
