namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    using MvvmCross;
    using MvvmCross.Commands;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;
    using MvvmCross.ViewModels;
    using Wellevia.ClientApp.Core.Constants;
    using Wellevia.ClientApp.Core.Models.Cms;
    using Wellevia.ClientApp.Core.Security;
    using Wellevia.ClientApp.Core.Services;
    using Wellevia.ClientApp.Core.Services.DynamicSeats;
    using Wellevia.ClientApp.Core.Utility;
    using Wellevia.ClientApp.Core.Utility.Extensions;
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
        /// Upper bound for one sign-in attempt; the linked token also cancels when the app-wide API
        /// token does.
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
        private CancellationTokenSource _customLoginCancellation;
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

            // Back only closes this screen, so the previous onboarding step becomes visible again.
            BackCommand = new MvxAsyncCommand(() => _mvxNavigationService.Close(this));

            SkipCommand = new MvxCommand(Skip);

            // An async lambda in a sync command: exceptions that escape DoLogin are not seen by
            // the command.
            LoginCommand = new MvxCommand(async () => await DoLogin(), () => CanLogin);

            ForgotPasswordCommand =
                    new MvxAsyncCommand(async () =>
                                        {
                                            await
                                                    _mvxNavigationService
                                                       .Navigate<ResetPaswordViewModel,
                                                            ForgotPasswordParams>(new ForgotPasswordParams
                                                             {
                                                                Email = Email
                                                             });
                                        },
                                        () => IsValid(nameof(Email)));

            GetMagicLinkCommand =
                    new MvxAsyncCommand(async () =>
                                        {
                                            await
                                                    _mvxNavigationService
                                                       .Navigate<PasswordlessLoginViewModel,
                                                            LoginParams>(new LoginParams
                                                             {
                                                                ViewType = LoginViewType.LoginPasswordless,
                                                                FlowType = _loginParams.FlowType,
                                                                PostAuthNavLink = _loginParams.PostAuthNavLink,
                                                                Email = Email.Trim()
                                                             });
                                        });
        }

        public IMvxAsyncCommand BackCommand { get; }

        public IMvxCommand SkipCommand { get; }

        public IMvxCommand LoginCommand { get; }

        public IMvxAsyncCommand ForgotPasswordCommand { get; }

        public IMvxAsyncCommand GetMagicLinkCommand { get; }

        [RequiredValidation("EmailIsRequired", MessageSeverity.Error, Order = 1)]
        [EmailValidation("EmailFormatIncorrect", MessageSeverity.Error, Order = 2)]
        public string Email
        {
            get => _email;
            set
            {
                SetProperty(ref _email, value);
                // CanLogin is a computed property, so it has to be raised by hand whenever either
                // field changes.
                RaisePropertyChanged(nameof(CanLogin));
            }
        }

        public string EmailValidationMessage
        {
            set
            {
                RaisePropertyChanged(nameof(EmailValidationMessage));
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
            set
            {
                RaisePropertyChanged(nameof(PasswordValidationMessage));
            }
        }

        /// <summary>
        /// Both fields must pass their attribute rules, for example a password of 6 to 50
        /// characters.
        /// </summary>
        public bool CanLogin => IsValid(nameof(Email)) && IsValid(nameof(Password));

        /// <inheritdoc />
        public override void ViewDisappearing()
        {
            // Undoes the flag that the sign-up step sets when its view appears.
            ExceptionHandler.RethrowNextChanceException = false;
            base.ViewDisappearing();
        }

        public override void Prepare(LoginParams parameter)
        {
            _loginParams = parameter;
        }

        /// <summary>
        /// Any flow except Registration would hook an existing store subscription to the account.
        /// </summary>
        private bool ShouldHookSubscriptionToAccount => _loginParams.FlowType != FlowType.Registration;

        private void Skip()
        {
        }

        private async System.Threading.Tasks.Task DoLogin()
        {
            // A fresh linked source is made for each attempt; DoSigIn reads its token, so it must
            // exist before the popup runs.
            _customLoginCancellation = CancellationTokenSource.CreateLinkedTokenSource(Constants.ApiConstants.CancellationToken);
            _customLoginCancellation.CancelAfter(TimeSpan.FromSeconds(LoginTimeoutSeconds));

            CrashLogger.Instance.LogEvent("Sign In Executing");

            LoadingPopupViewModel loadingPopUpViewModel = _dialogService.ShowLoadingPopUp(action: async _ =>
            {
                await DoSigIn();
            });
            
            
            // Waits for the popup, not for sign-in directly; the source is cleared only once the
            // popup has closed.
            await loadingPopUpViewModel.ClosingTask;

            _customLoginCancellation = null;
            
            return;
        }

        [CancelSupport]
        private async System.Threading.Tasks.Task DoSigIn()
        {
            // The strategy is read before the call. When the exception is not ignored it is
            // handled here and the popup closed; otherwise it is rethrown.
            bool shouldSwallowException = !Mvx.IoCProvider.Resolve<IExceptionStrategy>().ShouldIgnoreException;
            try
            {
                OperationResult result =
                        await _userService.LoginAsync(new LoginDetail
                        {
                            EmailAddress = Email.Trim(),
                            Password = Password,
                            FlowType = _loginParams.FlowType,
                            PostAuthNavLink = _loginParams.PostAuthNavLink
                        }, _customLoginCancellation.Token);

                // This is a success that carries a logic error. Only its first message is shown,
                // with a connection hint, and the user stays on this screen.
                if ( result.SucceedWithLogicError )
                {
                    await _dialogService.ShowInfoDialogAsync(result.OperationSucceed.ErrorMessages.FirstOrDefault(), HelpTextConstants.HelpStrings.CheckConnection);
                    return;
                }

                if ( !result.Succeeded )
                {
                    string errorDescription =
                            result.OautCustomResultError.ErrorDescription
                                  .ToLower();

                    // The error text is matched without regard to case; any error that mentions
                    // "password" is treated as a wrong password and shown as a toast instead of a
                    // dialog.
                    if ( errorDescription.Contains("password"))
                    {
                        PasswordValidationMessage =
                                HelpTextConstants.HelpStrings.IncorrectPassword;

                        _dialogService
                           .ShowToast(HelpTextConstants.HelpStrings
                                                       .IncorrectPassword,
                                      ToastType.Information);
                    }
                    else
                    {
                        // A server error gives its own title and detail; otherwise the generic
                        // failure dialog is shown.
                        if (result.WelleviaResultError != null)
                        {
                            _dialogService
                                .ShowErrorDialog(new Errors()
                                {
                                    Title = result.WelleviaResultError.Title,
                                    Details = result.WelleviaResultError.Detail
                                    
                                });
                        }
                        else
                        {
                            await
                                    _dialogService.ShowSomethingWentWrongDialogAsync();
                        }

                    }

                    return;
                }

                WelleviaIdentity welleviaIdentity = result.OperationSucceed;

                //first navigate to the target view (must be on heap) and then close all others.
                string alert =
                        $"{HelpTextConstants.HelpStrings.WelcomeBackPre}, {StringFormatter.FormatUserGreeting(welleviaIdentity.FirstName)}.";

                // Home is opened before this screen closes, so the navigation stack is never left
                // empty.
                await
                        _mvxNavigationService
                           .Navigate<HorizontalIndexViewModel,
                                SelectTabMenuParams>(
                                                     new SelectTabMenuParams
                                                     {
                                                         Tab = TabMenuType.Explore
                                                     });

                //show a message
                _dialogService
                   .ShowToast(alert,
                              ToastType.Information);

                // This closes the login screen last, after the welcome toast has been shown.
                await _mvxNavigationService.Close(this);
            }
            catch ( Exception exception )
            {
                if ( shouldSwallowException )
                {
                    _dialogService.CloseLoadingDialog();
                    Mvx.IoCProvider.Resolve<IExceptionStrategy>().HandleException(GetType(), exception, true);
                }
                else
                    throw;
            }
        }
    }
}
