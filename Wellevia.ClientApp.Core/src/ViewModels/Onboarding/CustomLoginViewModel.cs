/*
 * Runs the e-mail and password login. Validation attributes on Email and Password are checked on
 * demand by the injected validator, and CanLogin combines the two fields' results. DoLogin either
 * shows the field errors or starts a timed sign-in behind a spinner. DoSigIn calls the user
 * service and turns failures into field messages or error dialogs; on success it opens the main
 * view with the post-auth link and closes this one. Prepare stores the LoginParams whose flags
 * decide back navigation and subscription hooking, and the magic-link command passes them on.
 */
namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    using MvvmCross;
    using MvvmCross.Commands;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;
    using MvvmCross.ViewModels;
    using Wellevia.ClientApp.Core.Models.Cms;
    using Wellevia.ClientApp.Core.Resources;
    using Wellevia.ClientApp.Core.Security;
    using Wellevia.ClientApp.Core.Services;
    using Wellevia.ClientApp.Core.Services.DynamicSeats;
    using Wellevia.ClientApp.Core.Validation;
    using Wellevia.ClientApp.Core.Validation.Annonations;
    using Wellevia.ClientApp.Core.Validation.Messages;
    using System;
    using System.Linq;
    using System.Threading;

    [Onboarding]
    public partial class CustomLoginViewModel : MvxViewModel<LoginParams>, IClosableViewModel
    {
        /// <summary>
        /// A sign-in still running 60 seconds after it starts has its token cancelled.
        /// </summary>
        private const int LoginTimeoutSeconds = 60;
        private readonly IDialogService _dialogService;
        private readonly IMvxNavigationService _mvxNavigationService;
        private readonly IUserService _userService;
        private readonly IValidator _validator;
        private readonly IDynamicSeatsService _dynamicSeatsService;
        private readonly IMvxLog _log;
        private string _email;
        private string _password;
        private string _emailValidationMessage;
        private string _passwordValidationMessage;
        /// <summary>
        /// Non-null only while an attempt runs; DoLogin creates it and clears it after the spinner
        /// hides.
        /// </summary>
        private CancellationTokenSource _customLoginCancellation;
        /// <summary>
        /// Null until Prepare runs with the parameters the opening navigation supplied.
        /// </summary>
        private LoginParams _loginParams;

        public CustomLoginViewModel(IMvxLogProvider mvxLogProvider,
                                    IDialogService dialogService,
                                    IMvxNavigationService mvxNavigationService,
                                    IUserService userService,
                                    IDynamicSeatsService dynamicSeatsService,
                                    IValidator validator
        )
        {
            _dialogService = dialogService;
            _mvxNavigationService = mvxNavigationService;
            _userService = userService;
            _validator = validator;
            _dynamicSeatsService = dynamicSeatsService;
            _log = mvxLogProvider.GetLogFor<CustomLoginViewModel>();

            // Back closes this view and returns to whatever opened it.
            BackCommand = new MvxAsyncCommand(() => _mvxNavigationService.Close(this));

            SkipCommand = new MvxCommand(Skip);

            // Whether the command is enabled follows CanLogin, which runs full validation each
            // time it is queried.
            LoginCommand = new MvxCommand(async () => await DoLogin(), () => CanLogin);

            ForgotPasswordCommand =
                    new MvxAsyncCommand(async () =>
                                        {
                                            await
                                                    _mvxNavigationService
                                                       .Navigate<ForgotPasswordViewModel>();
                                        },
                                        () => IsValid(nameof(Email)));

            GetMagicLinkCommand =
                    new MvxAsyncCommand(async () =>
                                        {
                                            // The flags and post-auth link are forwarded as
                                            // received, and the e-mail has its surrounding spaces
                                            // removed; a null e-mail stays null.
                                            await
                                                    _mvxNavigationService
                                                       .Navigate<MagicLinkViewModel,
                                                            LoginParams>(new LoginParams
                                                             {
                                                                Flags = _loginParams.Flags,
                                                                PostAuthNavLink = _loginParams.PostAuthNavLink,
                                                                Email = Email?.Trim()
                                                             });
                                        });
        }

        public IMvxAsyncCommand BackCommand { get; }

        public IMvxCommand SkipCommand { get; }

        public IMvxCommand LoginCommand { get; }

        public IMvxAsyncCommand ForgotPasswordCommand { get; }

        public IMvxAsyncCommand GetMagicLinkCommand { get; }

        /// <summary>
        /// Order ranks the rules, so the required check comes before the format check.
        /// </summary>
        [RequiredValidation("EmailIsRequired", MessageSeverity.Error, Order = 1)]
        [EmailValidation("EmailFormatIncorrect", MessageSeverity.Error, Order = 2)]
        public string Email
        {
            get => _email;
            set
            {
                // CanLogin is raised on every set, even when SetProperty found the value
                // unchanged.
                SetProperty(ref _email, value);
                RaisePropertyChanged(nameof(CanLogin));
            }
        }

        public string EmailValidationMessage
        {
            get => _emailValidationMessage;
            set
            {
                // There is no equality check, so every set raises the message and IsEmailInvalid;
                // setting null also clears the invalid state.
                _emailValidationMessage = value;
                RaisePropertyChanged(nameof(EmailValidationMessage));
                RaisePropertyChanged(nameof(IsEmailInvalid));
            }
        }

        [RequiredValidation("PasswordIsRequired", MessageSeverity.Error, Order = 1)]
        [StringLengthValidation(6, 50, "PasswordLengthValidation", MessageSeverity.Error, Order = 2)]
        public string Password
        {
            get => _password;
            set
            {
                SetProperty(ref _password, value);
                RaisePropertyChanged(nameof(CanLogin));
            }
        }

        public string PasswordValidationMessage
        {
            get => _passwordValidationMessage;
            set
            {
                _passwordValidationMessage = value;
                RaisePropertyChanged(nameof(PasswordValidationMessage));
                RaisePropertyChanged(nameof(IsPasswordInvalid));
                // IsPasswordValid is raised too because it is the negation of IsPasswordInvalid.
                RaisePropertyChanged(nameof(IsPasswordValid));
            }
        }

        /// <summary>
        /// Each call validates the whole view model twice, once per field. An empty e-mail or a
        /// password outside 6 to 50 characters makes it false.
        /// </summary>
        public bool CanLogin => IsValid(nameof(Email)) && IsValid(nameof(Password));

        public bool IsEmailInvalid => !string.IsNullOrEmpty(EmailValidationMessage);

        /// <summary>
        /// A password the server refused (or that breaks the rules) shows the magic-link offer in
        /// place of forgot-password.
        /// </summary>
        public bool IsPasswordInvalid => !string.IsNullOrEmpty(PasswordValidationMessage);

        public bool IsPasswordValid => !IsPasswordInvalid;

        /// <summary>
        /// The sign-in was opened over a screen that its Back returns to.
        /// </summary>
        public bool CanNavigateBack => _loginParams?.Flags.HasFlag(LoginFlags.CanNavigateBack) == true;

        public string WelcomeBackLabel => AppResource.Onboarding_WelcomeBack;

        public string EmailPlaceholder => AppResource.Onboarding_EmailAddress;

        public string PasswordPlaceholder => AppResource.Onboarding_Password;

        public string LoginButtonTitle => AppResource.Login;

        public string ForgotPasswordButtonTitle => AppResource.Onboarding_ForgotPassword;

        public string GetMagicLinkButtonTitle => AppResource.GetYourMagicLink;

        /// <inheritdoc />
        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
        }

        public override void Prepare(LoginParams parameter)
        {
            // Stored as given; a null parameter leaves CanNavigateBack and the hook flag false and
            // the post-auth link null.
            _loginParams = parameter;
        }

        /// <summary>
        /// Only a login opened with the hook flag hooks an existing store subscription to the account.
        /// </summary>
        private bool ShouldHookSubscriptionToAccount => _loginParams?.Flags.HasFlag(LoginFlags.HookSubscriptionToAccount) == true;

        /// <summary>
        /// Runs the attribute rules of this view model and tells whether the field passed them.
        /// </summary>
        private bool IsValid(string propertyName)
        {
            // The result of the whole-object check is ignored; only the stored error for the
            // requested field decides the answer.
            _validator.IsValid(this);
            return _validator.GetValidationErrorForField(propertyName) == null;
        }

        private void Skip()
        {
        }

        private async System.Threading.Tasks.Task DoLogin()
        {
            // Empty or malformed input shows the fields' validation messages instead of signing in.
            if (!CanLogin)
            {
                EmailValidationMessage = _validator.GetValidationErrorForField(nameof(Email));
                PasswordValidationMessage = _validator.GetValidationErrorForField(nameof(Password));
                return;
            }

            // Valid input clears earlier messages, so a previous server password error disappears
            // before the new attempt.
            EmailValidationMessage = null;
            PasswordValidationMessage = null;

            // A fresh source is made for each attempt; DoSigIn reads its token, so it must exist
            // before the spinner runs.
            _customLoginCancellation = new CancellationTokenSource();
            // The timeout starts before the spinner is shown, so the 60 seconds include the time
            // spent showing it.
            _customLoginCancellation.CancelAfter(TimeSpan.FromSeconds(LoginTimeoutSeconds));

            _log.Info("Sign In Executing");

            await _dialogService.ShowSpinner();
            try
            {
                // DoSigIn catches exceptions from login and navigation; the finally still hides
                // the spinner if anything escapes.
                await DoSigIn();
            }
            finally
            {
                await _dialogService.HideSpinner();
            }

            // Cleared so no token outlives the attempt; the next attempt makes a new source.
            _customLoginCancellation = null;
            
            return;
        }

        private async System.Threading.Tasks.Task DoSigIn()
        {
            try
            {
                OperationResult result =
                        await _userService.LoginWithEmail(Email.Trim(), Password, ShouldHookSubscriptionToAccount, _customLoginCancellation.Token);

                // A cancelled result returns without showing any message.
                if ( result.IsCanceled )
                {
                    return;
                }

                if ( !result.IsSuccessful )
                {
                    // Only the first error is used, lowercased for matching; a null or empty error
                    // list gives an empty string.
                    string errorDescription =
                            (result.Errors?.FirstOrDefault() ?? string.Empty)
                                  .ToLower();

                    // The error text is matched without regard to case; any error that mentions
                    // "password" is treated as a wrong password and shown beside the field.
                    if ( errorDescription.Contains("password"))
                    {
                        // The field message and the dialog both show the same invalid-grant text.
                        PasswordValidationMessage =
                                AppResource.invalid_grant;

                        await _dialogService.ShowError(AppResource.invalid_grant);
                    }
                    else
                    {
                        // A server error shows its own text; otherwise the generic failure is
                        // shown.
                        await _dialogService.ShowError(string.IsNullOrEmpty(errorDescription) ? AppResource.SomethingWentWrong : result.Errors.First());
                    }

                    return;
                }

                // Main opens first and this view closes after it, with a null link when no
                // parameters were prepared.
                await _mvxNavigationService.Navigate<MainViewModel, NavLink>(_loginParams?.PostAuthNavLink);

                await _mvxNavigationService.Close(this);
            }
            catch ( Exception exception )
            {
                // Any exception from login or navigation is logged with its message and shown to
                // the user as the generic error.
                _log.Error("Sign in failed: {0}", exception.Message);
                await _dialogService.ShowError(AppResource.SomethingWentWrong);
            }
        }
    }
}
