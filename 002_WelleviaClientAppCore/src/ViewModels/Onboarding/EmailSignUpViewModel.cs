using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Helpers.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.DynamicSeats;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.BasePlan;
using Wellevia.ClientApp.Core.ViewModels.Base;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;
using Wellevia.ClientApp.Core.Validation.Rules;
using Wellevia.Shared.Models;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    [Onboarding]
    public partial class EmailSignUpViewModel : MvxViewModel<OnboardingModel>, IClosableViewModel
    {
        private readonly IMvxNavigationService _mvxNavigationService;
        private readonly IValidator _validator;
        private readonly IDialogService _dialogService;
        private readonly IMvxLog _log;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IUserService _userService;
        private readonly IAppSettingsService _appSettingsService;
        private readonly IDynamicSeatsService _dynamicSeatsService;
        private CancellationTokenSource _loginCancellation;

        private OnboardingModel _onboardingModel;
        private string _currentStepDescription;
        private string _nextButtonText;

        public EmailSignUpViewModel(IMvxNavigationService mvxNavigationService, IDialogService dialogService, IUserProfileManager userProfileManager, IUserService userService, IMvxLogProvider mvxLogProvider, IValidator validator, IAppSettingsService appSettingsService, IDynamicSeatsService dynamicSeatsService)
        {
            _mvxNavigationService = mvxNavigationService;
            _dialogService = dialogService;
            _userProfileManager = userProfileManager;
            _userService = userService;
            _log = mvxLogProvider.GetLogFor<EmailSignUpViewModel>();
            _validator = validator;
            _appSettingsService = appSettingsService;
            _dynamicSeatsService = dynamicSeatsService ?? throw new ArgumentNullException(nameof(dynamicSeatsService));

            InitTermsSource();

            SkipCommand = new MvxCommand(Skip);

            BackCommand = new MvxAsyncCommand(async () =>
            {
                switch (CurrentStep)
                {
                    case EmailSignUpStep.UserDetails:
                        CurrentStep = EmailSignUpStep.Credentials;
                        break;
                }

                await Task.CompletedTask;
            });

            NextCommand = new MvxAsyncCommand(async () =>
            {
                switch (CurrentStep)
                {
                    case EmailSignUpStep.Credentials:
                        if (!(_validator.ValidateProperty(this, nameof(Email)) &&
                              _validator.ValidateProperty(this, nameof(Password)) &&
                              _validator.ValidateProperty(this, nameof(ConfirmPassword))))
                        {
                            InvalidateValidationLabels();

                            return;
                        }

                        if (!await _dialogService.Show(Translate.DisclaimerPrivacyPolicyDialogTitle, Translate.DisclaimerPrivacyPolicyDialogMessage, Translate.IAgree, Translate.Cancel))
                        {
                            return;
                        }

                        CurrentStep = EmailSignUpStep.UserDetails;
                        break;

                    case EmailSignUpStep.UserDetails:
                        if (!(_validator.ValidateProperty(this, nameof(Name)) &&
                              _validator.ValidateProperty(this, nameof(Email)) &&
                              _validator.ValidateProperty(this, nameof(Password)) &&
                              _validator.ValidateProperty(this, nameof(ConfirmPassword))))
                        {
                            InvalidateValidationLabels();

                            return;
                        }

                        var isAccessCodeFlow = _onboardingModel?.IsAccessCode ?? false;
                        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(35));

                        var loadingPopup = await _mvxNavigationService.NavigateToLoadingPopup();

                        var shouldConvertAutoProfile = Wellevia.Platform.Contracts.Constants.DeviceIdLogin;

                        bool signupSuccess = false;

                        MessageWhiteViewModel messageDialog = null;

                        try
                        {
                            var signupInfo = new SignupInfo()
                            {
                                DisplayName = Name,
                                Email = Email,
                                Password = Password,
                                ConfirmationPassword = ConfirmPassword,
                                TermsAndConditions = TermsAndConditions,
                                AccessCode = _onboardingModel?.AccessCodeInfo?.Data?.Code
                            };

                            if (shouldConvertAutoProfile)
                            {
                                signupInfo.ModelIdsForConversion = await _userProfileManager.GetDeviceUserModelIds();
                            }

                            var signupResult = await SignUpWithRetry(signupInfo);

                            await signupResult.OnSignInFailed(async exception =>
                            {
                                switch (exception.StatusCode)
                                {
#if _B2B
                                    case HttpStatusCode.NotFound:
#endif
                                    case HttpStatusCode.Conflict:
                                        {
                                            var authProvider = isAccessCodeFlow ? AuthProvider.Otac : AuthProvider.Wellevia;
                                            messageDialog = await _mvxNavigationService.NavigateToMessageWhitePopup($"Email <span>{Email}</span> is already<br/>assigned to " + string.Empty + " an account.", "please log in, try a<br/>different email address,<br/>or reset your password.", new LogInViewModel.NavParams { Email = Email, AuthProvider = authProvider });

                                            var result = await (Task<bool?>)messageDialog.WaitForResult();

                                            if (result == true)
                                            {
                                                await _mvxNavigationService.Close(loadingPopup);

                                                return;
                                            }
                                        }
                                        break;
                                    default:
                                        {
                                            messageDialog = await _mvxNavigationService.NavigateToMessageWhitePopup(Translate.ErrorTryAgain);

                                            var autoClosingCts = await messageDialog.StartAutoClosingTimer(TimeSpan.FromSeconds(5));

                                            var result = await (Task<bool?>)messageDialog.WaitForResult();

                                            if (result == true)
                                            {
                                                await _mvxNavigationService.Close(loadingPopup);

                                                return;
                                            }
                                        }
                                        break;
                                }
                            });

                            await signupResult.OnSucceed(async result =>
                            {
                                await _userProfileManager.SetUserProfile(result.UserData, signupInfo.Password);

                                signupSuccess = true;

                                // SignUp successful, user isn't anonymous anymore
                                _userProfileManager.IsUserAnonymous = false;
                            });
                        }
                        catch (OperationCanceledException ex)
                        {
                            // in some cases user can close app, when SignUp is cancelled. ignore it.
                            await TaskUtils.Try(async () => { await loadingPopup.Close(this); });

                            _log.Error("SignUp", ex, isAccessCodeFlow.ToString());
                        }
                        catch (Exception ex)
                        {
                            _log.Error("SignUp", ex, isAccessCodeFlow.ToString());

                            messageDialog = await _mvxNavigationService.NavigateToMessageWhitePopup(Translate.ErrorTryAgain);
                        }
                        finally
                        {
                            cts.Dispose();
                        }

                        // once, sign up is successful, close Loading screen.
                        if (signupSuccess)
                        {
                            await _mvxNavigationService.Close(loadingPopup);

                            // track if clean_sign_up
                            await Services.Analytics.Event("clean_sign_up", EventCategoryType.EventCategory_Costomer, new Dictionary<string, object>() { { "email", Email } });

                            if (isAccessCodeFlow)
                            {
                                // success flow of access code, auto login only avoids plan selection page
                                await _mvxNavigationService.FinishOnboarding(isUserLoggedIn: true);

                                return;
                            }

                            await Task.CompletedTask;
                        }

                        break;

                    default:
                        await Task.CompletedTask;
                        break;
                }
            });
        }

        public EmailSignUpStep CurrentStep
        {
            get => _onboardingModel.CurrentStep;
            set
            {
                _onboardingModel.CurrentStep = value;

                NextButtonText = string.Empty;
                _validator.Reset();

                switch (value)
                {
                    case EmailSignUpStep.Credentials:
                        CurrentStepDescription = Translate.CreateAccountStep1Description;
                        break;

                    case EmailSignUpStep.UserDetails:
                        CurrentStepDescription = Translate.Profile;
                        NextButtonText = Translate.CreateAnAccountTextTrialBadge;
                        break;
                }
            }
        }

        public string CurrentStepDescription
        {
            get => _currentStepDescription;
            set
            {
                _currentStepDescription = value;

                RefreshCurrentStepLabels();
            }
        }

        public string NextButtonText
        {
            get => _nextButtonText;
            set
            {
                _nextButtonText = value;

                RefreshCurrentStepLabels();
            }
        }

        public List<LinkTextModel> TermsSource { get; private set; }

        public IMvxCommand SkipCommand { get; }

        public IMvxAsyncCommand BackCommand { get; }

        public IMvxAsyncCommand NextCommand { get; }

        [RequiredValidation("NameIsRequired", MessageSeverity.Error, Order = 1), RegexValidation("NameAlphaRequired", @"^([\d\s*]*(\p{L})+[\d\s*]*)+$", MessageSeverity.Error, Order = 2), StringLengthValidation(1, 250, "NameLengthValidation", MessageSeverity.Error, Order = 3)]
        public string Name
        {
            get => _onboardingModel.Name;
            set
            {
                _validator.ValidateProperty(this);
                SetProperty(ref _onboardingModel.Name, value);
            }
        }

        public string NameValidationMessage
        {
            set
            {
                SetProperty(ref _onboardingModel.NameValidationMessage, value);
            }
        }

        [RequiredValidation("EmailIsRequired", MessageSeverity.Error, Order = 1), StringLengthValidation(6, 250, "EmailLengthValidation", MessageSeverity.Error, Order = 3), EmailValidation("EmailFormatIncorrect", MessageSeverity.Error, Order = 2), EmailExistsValidation("EmailAlreadyRegistered", MessageSeverity.Error, Order = 4)]
        public string Email
        {
            get => _onboardingModel.Email;
            set
            {
                _validator.ValidateProperty(this);
                SetProperty(ref _onboardingModel.Email, value);
            }
        }

        public string EmailValidationMessage
        {
            set
            {
                SetProperty(ref _onboardingModel.EmailValidationMessage, value);
            }
        }

        [RequiredValidation("PasswordIsRequired", MessageSeverity.Error, Order = 1), StringLengthValidation(6, 50, "PasswordLengthValidation", MessageSeverity.Error, Order = 2), RegexValidation("PasswordComplexity", @"(?=^.{6,}$)((?=.*\d))(?![.\n])(?=.*[A-Z])(?=.*[a-z]).*$", MessageSeverity.Error, Order = 3)]
        public string Password
        {
            get => _onboardingModel.Password;
            set
            {
                _validator.ValidateProperty(this);
                SetProperty(ref _onboardingModel.Password, value);
            }
        }

        public string PasswordValidationMessage
        {
            set
            {
                SetProperty(ref _onboardingModel.PasswordValidationMessage, value);
            }
        }

        [RequiredValidation("PasswordRepeatIsRequired", MessageSeverity.Error, Order = 1), ConfirmPasswordEquality("Password", "PasswordRepeatMatching", MessageSeverity.Error, Order = 2)]
        public string ConfirmPassword
        {
            get => _onboardingModel.ConfirmPassword;
            set
            {
                _validator.ValidateProperty(this);
                SetProperty(ref _onboardingModel.ConfirmPassword, value);
            }
        }

        public string ConfirmPasswordValidationMessage
        {
            set
            {
                SetProperty(ref _onboardingModel.ConfirmPasswordValidationMessage, value);
            }
        }

        public bool TermsAndConditions
        {
            get => _onboardingModel.TermsAndConditions;
            set
            {
                _onboardingModel.TermsAndConditions = value;

                TryToExecuteNextCommand();
            }
        }

        public string SkipLabel => string.IsNullOrWhiteSpace(_nextButtonText) && string.IsNullOrWhiteSpace(_currentStepDescription) ? Translate.Skip : string.Empty;

        public string CreateAnAccountLabel => CurrentStep == EmailSignUpStep.UserDetails ? Translate.CreateAnAccountLabel : string.Empty;

        public bool CanExecuteNext => CurrentStep == EmailSignUpStep.UserDetails ? TermsAndConditions : true;

        public override void Prepare(OnboardingModel parameter)
        {
            _onboardingModel = parameter;

            Name = parameter != null ? parameter.Name : null;
            Email = parameter != null ? parameter.Email : null;
            Password = parameter != null ? parameter.Password : null;
            ConfirmPassword = parameter != null ? parameter.ConfirmPassword : null;

            NameValidationMessage = _onboardingModel.NameValidationMessage;
            EmailValidationMessage = _onboardingModel.EmailValidationMessage;
            PasswordValidationMessage = _onboardingModel.PasswordValidationMessage;
            ConfirmPasswordValidationMessage = _onboardingModel.ConfirmPasswordValidationMessage;
        }

        private void Skip()
        {
            _mvxNavigationService.Close(this);

            // track onboarding_skip_sign_up
            Services.Analytics.Event("onboarding_skip_sign_up");
        }

        private void RefreshCurrentStepLabels()
        {
            (this as IMvxNotifyPropertyChanged)?.RaisePropertyChanged(() => CurrentStepDescription);
            (this as IMvxNotifyPropertyChanged)?.RaisePropertyChanged(() => NextButtonText);
            (this as IMvxNotifyPropertyChanged)?.RaisePropertyChanged(() => SkipLabel);
            (this as IMvxNotifyPropertyChanged)?.RaisePropertyChanged(() => CreateAnAccountLabel);
        }

        private void InvalidateValidationLabels()
        {
            NameValidationMessage = _onboardingModel.NameValidationMessage;
            EmailValidationMessage = _onboardingModel.EmailValidationMessage;
            PasswordValidationMessage = _onboardingModel.PasswordValidationMessage;
            ConfirmPasswordValidationMessage = _onboardingModel.ConfirmPasswordValidationMessage;
        }

        private void InitTermsSource()
        {
            TermsSource = new List<LinkTextModel>
            {
                new LinkTextModel()
                {
                    Uri = new Uri(AppSettings.TermsAndConditionsLink),
                    Text = Translate.TermsOfUse
                },

                 new LinkTextModel()
                {
                    Uri = new Uri(AppSettings.PrivacyPolicyLink),
                    Text = Translate.PrivacyPolicy
                },

                 new LinkTextModel()
                {
                    Uri = new Uri(AppSettings.EulaLink),
                    Text = Translate.Eula
                }
            };
        }
    }
}
