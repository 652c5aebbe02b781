/*
 * Runs a two-step email sign-up. The Credentials step collects the email and password and asks the
 * user to accept the terms, and the UserDetails step adds a name and submits the account to the
 * user service. The current step, the form values and the validation messages all live in the
 * OnboardingModel handed to Prepare, so Prepare must run before any property is read or set.
 * NextCommand validates the fields of the current step through IValidator and copies the errors
 * into the bound message properties. On the last step it then shows a loading popup, calls
 * SignUpWithEmail with a 35-second timeout and, on success, opens the pricing screen of the flow
 * the app settings chose.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.DynamicSeats;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.Essentials;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Translate = Wellevia.ClientApp.Core.Resources.AppResource;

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

        /// <summary>
        /// Shared state for the flow: the step, form values and validation messages are read and
        /// written here, so bindings must not touch any property before Prepare sets it.
        /// </summary>
        private OnboardingModel _onboardingModel;
        /// <summary>
        /// SkipLabel reads these two fields directly; they change only through their property
        /// setters, which refresh the derived labels.
        /// </summary>
        private string _currentStepDescription;
        private string _nextButtonText;

        /// <summary>
        /// Only dynamicSeatsService is checked for null, throwing ArgumentNullException; the other
        /// services are stored as given. The commands are built here, before Prepare, but their
        /// bodies read CurrentStep and so need the model.
        /// </summary>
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

            // Back only moves from UserDetails to Credentials; on Credentials it does nothing.
            BackCommand = new MvxAsyncCommand(async () =>
            {
                switch (CurrentStep)
                {
                    case EmailSignUpStep.UserDetails:
                        CurrentStep = EmailSignUpStep.Credentials;
                        break;
                }

                // The awaited completed task only keeps the lambda asynchronous for
                // MvxAsyncCommand.
                await Task.CompletedTask;
            });

            NextCommand = new MvxAsyncCommand(async () =>
            {
                switch (CurrentStep)
                {
                    case EmailSignUpStep.Credentials:
                        // The && chain short-circuits, so checking stops at the first failing
                        // field; e.g. with an invalid email, Password and ConfirmPassword are not
                        // validated in this pass.
                        if (!(_validator.ValidateProperty(this, nameof(Email)) &&
                              _validator.ValidateProperty(this, nameof(Password)) &&
                              _validator.ValidateProperty(this, nameof(ConfirmPassword))))
                        {
                            // The validator keeps its errors internally; the bound message
                            // properties change only when the errors are copied over here.
                            InvalidateValidationLabels();

                            return;
                        }

                        // The result is compared to true, so only an explicit agreement moves on;
                        // Cancel or a null result leaves the user on Credentials.
                        if (await _dialogService.ShowAsync(Translate.AcceptTermsAndPlicy, Translate.PrivacyPolicy, Translate.IAgreeToThe, Translate.Cancel) != true)
                        {
                            return;
                        }

                        // Setting the step clears the validator's errors and switches the
                        // description and the button text.
                        CurrentStep = EmailSignUpStep.UserDetails;
                        break;

                    case EmailSignUpStep.UserDetails:
                        // All four fields are checked again, Name first, because Back lets the
                        // user return to the credentials after passing them.
                        if (!(_validator.ValidateProperty(this, nameof(Name)) &&
                              _validator.ValidateProperty(this, nameof(Email)) &&
                              _validator.ValidateProperty(this, nameof(Password)) &&
                              _validator.ValidateProperty(this, nameof(ConfirmPassword))))
                        {
                            InvalidateValidationLabels();

                            return;
                        }

                        // The sign-up request gets 35 seconds; the finally block disposes the
                        // source once the call has ended either way.
                        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(35));

                        var loadingPopup = await _mvxNavigationService.NavigateToLoadingPopup();

                        // Without an onboarding model this is false, so no automatic profile is
                        // converted.
                        var shouldConvertAutoProfile = _onboardingModel?.ShouldConvertAutoProfile ?? false;

                        // This stays false on every failure path, so only a successful result
                        // closes the loading popup and continues to plan selection.
                        bool signupSuccess = false;

                        MessageWhiteViewModel messageDialog = null;

                        try
                        {
                            var signupInfo = new SignupInfo()
                            {
                                FirstName = Name,
                                Email = Email,
                                Password = Password,
                            };

                            var signupResult = await _userService.SignUpWithEmail(signupInfo, shouldConvertAutoProfile, cts.Token);

                            // When Errors is null or empty, the generic create-account message is
                            // used; a cancelled result shows no popup at all.
                            if (!signupResult.IsSuccessful && !signupResult.IsCanceled)
                            {
                                // The server's message, such as an address already registered, is shown as it is.
                                messageDialog = await _mvxNavigationService.NavigateToMessageWhitePopup(signupResult.Errors?.FirstOrDefault() ?? Translate.CreateAccountSomethingWentWrong);
                            }

                            // SignUp successful, the user is signed in with the new account
                            signupSuccess = signupResult.IsSuccessful;
                        }
                        catch (OperationCanceledException ex)
                        {
                            // in some cases user can close app, when SignUp is cancelled. ignore it.
                            await _mvxNavigationService.Close(loadingPopup);

                            // A timeout or a cancelled call ends here: the loading popup was
                            // closed just above, and the error is only logged, with no message
                            // shown.
                            _log.Error("SignUp", ex);
                        }
                        catch (Exception ex)
                        {
                            // Any other failure is logged and answered with a generic message
                            // popup.
                            _log.Error("SignUp", ex);

                            messageDialog = await _mvxNavigationService.NavigateToMessageWhitePopup(Translate.SomethingWentWrong);
                        }
                        finally
                        {
                            cts.Dispose();
                        }

                        // once, sign up is successful, close Loading screen.
                        if (signupSuccess)
                        {
                            await _mvxNavigationService.Close(loadingPopup);

                            // The new account goes on to the plan selection of the onboarding flow.
                            await NavigateToPlanSelection();
                        }

                        break;

                    // Any other step value leaves Next without effect.
                    default:
                        await Task.CompletedTask;
                        break;
                }
            });
        }

        public EmailSignUpStep CurrentStep
        {
            // The value is read through the model, so it needs Prepare to have set one.
            get => _onboardingModel.CurrentStep;
            set
            {
                _onboardingModel.CurrentStep = value;
                RaisePropertyChanged();

                // The button text is cleared first so that Credentials, which sets no text of its
                // own, does not keep the UserDetails label.
                NextButtonText = string.Empty;
                // Errors from the previous step are dropped so they do not carry over into the new
                // step's checks.
                _validator.ClearValidationErrors();

                // A step other than the two listed keeps the previous description.
                switch (value)
                {
                    case EmailSignUpStep.Credentials:
                        CurrentStepDescription = Translate.Onboarding_CreateAccountViaEmail;
                        break;

                    case EmailSignUpStep.UserDetails:
                        CurrentStepDescription = Translate.YourProfile;
                        NextButtonText = Translate.SignUpFreeTrial;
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

                // SkipLabel and CreateAnAccountLabel are computed from these values, so every
                // change of a label notifies all four properties.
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

        /// <summary>
        /// Checks run by Order. The pattern needs at least one letter, optionally after digits,
        /// spaces or asterisks, and allows only letters, digits, spaces and asterisks; e.g. "2
        /// Anna" passes while "123" fails.
        /// </summary>
        [RequiredValidation("NameIsRequired", MessageSeverity.Error, Order = 1), RegexValidation("NameAlphaRequired", @"^[\d\s*]*\p{L}[\p{L}\d\s*]*$", MessageSeverity.Error, Order = 2), StringLengthValidation(1, 250, "NameLengthValidation", MessageSeverity.Error, Order = 3)]
        public string Name
        {
            get => _onboardingModel.Name;
            set
            {
                _validator.ValidateProperty(this);
                _onboardingModel.Name = value; RaisePropertyChanged();
            }
        }

        public string NameValidationMessage
        {
            get => _onboardingModel.NameValidationMessage;
            set
            {
                _onboardingModel.NameValidationMessage = value; RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Checks run by Order, not by attribute position: required, then format, then a length of
        /// 6 to 250, and last whether the address is already registered.
        /// </summary>
        [RequiredValidation("EmailIsRequired", MessageSeverity.Error, Order = 1), StringLengthValidation(6, 250, "EmailLengthValidation", MessageSeverity.Error, Order = 3), EmailValidation("EmailFormatIncorrect", MessageSeverity.Error, Order = 2), EmailExistsValidation("EmailAlreadyRegistered", MessageSeverity.Error, Order = 4)]
        public string Email
        {
            get => _onboardingModel.Email;
            set
            {
                _validator.ValidateProperty(this);
                _onboardingModel.Email = value; RaisePropertyChanged();
            }
        }

        public string EmailValidationMessage
        {
            get => _onboardingModel.EmailValidationMessage;
            set
            {
                _onboardingModel.EmailValidationMessage = value; RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Checks run by Order: required, a length of 6 to 50, then at least one digit, one
        /// uppercase and one lowercase letter, and no dot or line break first; e.g. "Abc123" passes
        /// and "abc123" fails for lack of an uppercase letter.
        /// </summary>
        [RequiredValidation("PasswordIsRequired", MessageSeverity.Error, Order = 1), StringLengthValidation(6, 50, "PasswordLengthValidation", MessageSeverity.Error, Order = 2), RegexValidation("PasswordComplexity", @"(?=^.{6,}$)((?=.*\d))(?![.\n])(?=.*[A-Z])(?=.*[a-z]).*$", MessageSeverity.Error, Order = 3)]
        public string Password
        {
            get => _onboardingModel.Password;
            set
            {
                _validator.ValidateProperty(this);
                _onboardingModel.Password = value; RaisePropertyChanged();
            }
        }

        public string PasswordValidationMessage
        {
            get => _onboardingModel.PasswordValidationMessage;
            set
            {
                _onboardingModel.PasswordValidationMessage = value; RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Required first, then equality with the Password property.
        /// </summary>
        [RequiredValidation("PasswordRepeatIsRequired", MessageSeverity.Error, Order = 1), ConfirmPasswordEquality("Password", "PasswordRepeatMatching", MessageSeverity.Error, Order = 2)]
        public string ConfirmPassword
        {
            get => _onboardingModel.ConfirmPassword;
            set
            {
                _validator.ValidateProperty(this);
                _onboardingModel.ConfirmPassword = value; RaisePropertyChanged();
            }
        }

        public string ConfirmPasswordValidationMessage
        {
            get => _onboardingModel.ConfirmPasswordValidationMessage;
            set
            {
                _onboardingModel.ConfirmPasswordValidationMessage = value; RaisePropertyChanged();
            }
        }

        public bool TermsAndConditions
        {
            get => _onboardingModel.TermsAndConditions;
            set
            {
                // No change is raised for TermsAndConditions itself; TryToExecuteNextCommand
                // notifies CanExecuteNext and may run Next at once.
                _onboardingModel.TermsAndConditions = value;

                TryToExecuteNextCommand();
            }
        }

        /// <summary>
        /// Non-empty only while both the button text and the description are blank or whitespace.
        /// </summary>
        public string SkipLabel => string.IsNullOrWhiteSpace(_nextButtonText) && string.IsNullOrWhiteSpace(_currentStepDescription) ? Translate.SkipOnboardingStep : string.Empty;

        public string CreateAnAccountLabel => CurrentStep == EmailSignUpStep.UserDetails ? Translate.CreateAnAccount : string.Empty;

        /// <summary>
        /// On UserDetails this mirrors the terms box, e.g. unticked gives false; on any other step
        /// it is true.
        /// </summary>
        public bool CanExecuteNext => CurrentStep == EmailSignUpStep.UserDetails ? TermsAndConditions : true;

        public override void Prepare(OnboardingModel parameter)
        {
            // The model is stored first because every setter below writes through it. Each setter
            // reruns validation and raises a change, then the saved messages are reassigned so
            // bound views pick them up.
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
            // Skip is a synchronous command, so the close task is not awaited.
            _mvxNavigationService.Close(this);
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
            // Each label takes the validator's current error for its field, including fields that
            // were not validated in this pass.
            NameValidationMessage = _validator.GetValidationErrorForField(nameof(Name));
            EmailValidationMessage = _validator.GetValidationErrorForField(nameof(Email));
            PasswordValidationMessage = _validator.GetValidationErrorForField(nameof(Password));
            ConfirmPasswordValidationMessage = _validator.GetValidationErrorForField(nameof(ConfirmPassword));
        }

        /// <summary>
        /// Accepting the terms moves on at once when the step allows it.
        /// </summary>
        private void TryToExecuteNextCommand()
        {
            // CanExecuteNext is notified first so bound views update even when Next does not run.
            RaisePropertyChanged(nameof(CanExecuteNext));

            // E.g. ticking the box on UserDetails makes CanExecuteNext true and starts the
            // sign-up; ticking it on Credentials also runs Next, which validates and shows the
            // terms dialog.
            if (TermsAndConditions && CanExecuteNext && NextCommand.CanExecute())
            {
                NextCommand.Execute();
            }
        }

        /// <summary>
        /// Opens the pricing of the flow the app settings chose; it may be skipped to the discover
        /// screen.
        /// </summary>
        private async Task NavigateToPlanSelection()
        {
            // Pricing may be skipped, and a skip redirects to the discover screen; the post-auth
            // link is passed on, or null when there is no model.
            var pricingParams = new PricingParams
            {
                Flags = PricingFlags.CanSkip | PricingFlags.RedirectToDiscoverOnSkip,
                PostAuthNavLink = _onboardingModel?.PostAuthNavLink
            };

            // Only FlowB has its own pricing screen; every other flow type uses the flow A screen.
            if (_appSettingsService.FlowType == FlowType.FlowB)
            {
                await _mvxNavigationService.Navigate<FlowBPricingViewModel, PricingParams>(pricingParams);
            }
            else
            {
                await _mvxNavigationService.Navigate<FlowAPricingViewModel, PricingParams>(pricingParams);
            }
        }

        private void InitTermsSource()
        {
            TermsSource = new List<LinkTextModel>
            {
                new LinkTextModel()
                {
                    // IBrowser is resolved from the IoC container when the link is tapped rather
                    // than injected, and the Uri is built on each tap.
                    Command = new MvxAsyncCommand(() => Mvx.IoCProvider.Resolve<IBrowser>().OpenAsync(new Uri(Utils.Constants.TermsAndConditionsUrls.TermsAndConditionsUrl))),
                    Text = Translate.TermsOfSerivice
                },

                 new LinkTextModel()
                {
                    Command = new MvxAsyncCommand(() => Mvx.IoCProvider.Resolve<IBrowser>().OpenAsync(new Uri(Utils.Constants.TermsAndConditionsUrls.PrivacyPolicyUrl))),
                    Text = Translate.PrivacyPolicy
                },

                 new LinkTextModel()
                {
                    Command = new MvxAsyncCommand(() => Mvx.IoCProvider.Resolve<IBrowser>().OpenAsync(new Uri(Utils.Constants.TermsAndConditionsUrls.TermsAndConditionsUrl))),
                    Text = Translate.TermsAndConditions
                }
            };
        }
    }
}
