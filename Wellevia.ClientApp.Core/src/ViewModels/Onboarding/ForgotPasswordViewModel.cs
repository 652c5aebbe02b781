/*
 * Runs the forgot-password screen. The user's Email is checked by the attribute rules through
 * IValidator, and CanSubmit is true while the validator reports no Email error. Submitting
 * revalidates first, then shows a spinner and calls ResetPassword. The result decides what happens
 * next: success shows a confirmation and closes, 403 shows the server's error and closes, and 404
 * or any other failure shows a message and stays open. Back and Skip both just close the screen.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    [Onboarding]
    public partial class ForgotPasswordViewModel : MvxViewModel, IClosableViewModel
    {
        private readonly IMvxNavigationService _mvxNavigationService;
        private readonly IIdentityService _identityService;
        private readonly IDialogService _dialogService;
        private readonly IValidator _validator;
        private string _email;

        #region ctor

        public ForgotPasswordViewModel(
            IMvxNavigationService mvxNavigationService,
            IIdentityService identityService,
            IDialogService dialogService,
            IValidator validator
        )
        {
            _mvxNavigationService = mvxNavigationService;
            _identityService = identityService;
            _dialogService = dialogService;
            _validator = validator;

            // Commands are built once here; Back awaits the close, while Skip is a synchronous
            // command.
            BackCommand = new MvxAsyncCommand(() => _mvxNavigationService.Close(this));
            SubmitCommand = new MvxAsyncCommand(SendPasswordResetEmail);
            SkipCommand = new MvxCommand(Skip);
        }

        #endregion

        #region Public Properties

        #region Commands

        public IMvxAsyncCommand BackCommand { get; }

        public IMvxAsyncCommand SubmitCommand { get; }

        public IMvxCommand SkipCommand { get; }

        #endregion

        #region Email

        /// <summary>
        /// Order ranks the rules: required first, then e-mail format, then a length of 6 to 250
        /// characters.
        /// </summary>
        [RequiredValidation("EmailIsRequired", MessageSeverity.Error, Order = 1)]
        [EmailValidation("EmailFormatIncorrect", MessageSeverity.Error, Order = 2)]
        [StringLengthValidation(6, 250, "EmailLengthValidation", MessageSeverity.Error, Order = 3)]
        public string Email { get => _email; set => SetProperty(ref _email, value); }

        #endregion

        #region CanSubmit

        /// <summary>
        /// A null error for Email means submission is allowed. Its change notice is raised from
        /// Validate.
        /// </summary>
        public bool CanSubmit => _validator.GetValidationErrorForField(nameof(Email)) == null;

        /// <summary>
        /// Tells the user that a reset link will be e-mailed.
        /// </summary>
        public string PasswordResetConfirmation => AppResource.RequestResetPasswordMsg;

        #endregion

        #region EmailValidationMessage

        /// <summary>
        /// This is write-only: a binding that sets it triggers validation of Email.
        /// </summary>
        public string EmailValidationMessage { set => Validate(nameof(Email), value); }

        /// <summary>
        /// Runs the attribute rules again, so CanSubmit and the field's message follow the value.
        /// </summary>
        private void Validate(string propertyName, string message)
        {
            // Reruns the rules on the whole view model, then notifies CanSubmit so the view
            // re-reads it.
            _validator.IsValid(this);
            RaisePropertyChanged(nameof(CanSubmit));
        }

        #endregion

        #endregion

        #region Public Methods
        
        #region ViewAppeared

        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }

        #endregion

        #endregion

        #region Private Methods

        #region SendPasswordResetEmail

        private async Task SendPasswordResetEmail()
        {
            // On failure the Email error is shown and the method returns before any spinner
            // appears, so there is nothing to hide.
            if (!_validator.IsValid(this))
            {
                await _dialogService.ShowError(_validator.GetValidationErrorForField(nameof(Email)));
                return;
            }

            // A fresh token source per submission supplies the token passed to ResetPassword.
            using (var cts = new CancellationTokenSource())
            {
                // The spinner stays up while the request runs and is hidden once it returns.
                await _dialogService.ShowSpinner();

                try
                {
                    var operationResult = await _identityService.ResetPassword(_email, cts.Token);

                    // On a cancelled token the method returns here with the spinner still up; the
                    // finally block hides it.
                    if (cts.Token.IsCancellationRequested)
                        return;

                    // The spinner is hidden before any result dialog is shown.
                    await _dialogService.HideSpinner();

                    if (operationResult.IsSuccessful)
                    {
                        await _dialogService.ShowAsync(AppResource.ResetEmailSent, AppResource.Onboarding_ResetPassword, AppResource.Ok);

                        await _mvxNavigationService.Close(this);
                        return;
                    }

                    var failureCode = operationResult.FailureCode;

                    // A 403 ends the flow: the server's first error, or a generic message, is
                    // shown and the screen closes.
                    if (failureCode == (int)HttpStatusCode.Forbidden)
                    {
                        await _dialogService.ShowError(operationResult.Errors?.FirstOrDefault() ?? AppResource.SomethingWentWrong);

                        await _mvxNavigationService.Close(this);
                        return;
                    }

                    if (failureCode == (int)HttpStatusCode.NotFound)
                    {
                        // A 404 keeps the screen open so the user can correct the address.
                        await _dialogService.ShowError(AppResource.UserEmailNotFound);
                    }
                    else // BadRequest or other errors
                    {
                        await _dialogService.ShowError(operationResult.Errors?.FirstOrDefault() ?? string.Empty);
                    }
                }
                finally
                {
                    // This also runs when ResetPassword throws. The IsSpinning check avoids hiding
                    // a second time after the hide on the success and error paths.
                    if (_dialogService.IsSpinning)
                        await _dialogService.HideSpinner();
                }
            }
        }

        #endregion

        #region Skip

        /// <summary>
        /// Leaves the screen without sending a link.
        /// </summary>
        private void Skip()
        {
            // The close task is not awaited, so Skip returns before the close completes.
            _mvxNavigationService.Close(this);
        }

        #endregion

        #endregion
    }
}
