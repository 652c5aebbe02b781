using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Messages;
using Wellevia.ClientApp.Core.Models.Messages.Notification;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Analytics.Communication;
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
        /// Rules run in Order: required, then format, then length of 6 to 250 characters, so an
        /// empty address reports only the required message first.
        /// </summary>
        [RequiredValidation("EmailIsRequired", MessageSeverity.Error, Order = 1)]
        [EmailValidation("EmailFormatIncorrect", MessageSeverity.Error, Order = 2)]
        [StringLengthValidation(6, 250, "EmailLengthValidation", MessageSeverity.Error, Order = 3)]
        public string Email { set => SetProperty(ref _email, value); }

        #endregion

        #region CanSubmit

        /// <summary>
        /// Reflects the last validation run, not the current text, until validation is invoked
        /// again.
        /// </summary>
        public bool CanSubmit => IsValid;

        #endregion

        #region EmailValidationMessage

        /// <summary>
        /// Write-only hook for the view: assigning it validates the Email property against the
        /// given value.
        /// </summary>
        public string EmailValidationMessage { set => Validate(nameof(Email), value); }

        #endregion

        #endregion

        #region Public Methods
        
        #region ViewAppeared

        public override void ViewAppeared()
        {
            // Forgot password always reports as flow A at ordinal 0, whichever flow opened it.
            GetEvent<FlowEvents.FlowStepViewAppeared>().Send(new FlowStepViewAppearedEventArgs
            {
                FlowType = FlowType.FlowA,
                Phase = FlowPhase.ForgotPassword,
                StepType = FlowStepType.ForgotPassword,
                StepOrdinal = 0
            });

            // Analytics is sent before the base call so the event precedes any base view-appeared
            // handling.
            base.ViewAppeared();
        }

        #endregion

        #endregion

        #region Private Methods

        #region SendPasswordResetEmail

        /// <summary>
        /// Validation is rerun here before any request, so a bypassed CanSubmit still cannot send
        /// an invalid address.
        /// </summary>
        private async Task SendPasswordResetEmail()
        {
            ValidationResults = _validator.GetValidationResult();

            if (ValidationResults.HasErrors)
                return;

            // The token source is shared with the progress dialog so the user's cancel aborts the
            // request; disposal happens only after all awaits below.
            using (var cts = new CancellationTokenSource())
            {
                // Not awaited yet: the dialog stays open while the request runs and is awaited
                // only once the request returns.
                var progressResult = _dialogService.ShowProgressDialogAsync(
                    onCancel: cts.Cancel,
                    resourceId: "InProgressPopupCaption");

                try
                {
                    var operationResult = await _identityService.SendResetPasswordLinkAsync(_email, cts.Token);

                    // After a user cancel, no result dialog is shown and the screen stays open.
                    if (cts.Token.IsCancellationRequested)
                        return;

                    var closeResult = await progressResult;

                    // Success and 403 both close the screen after the alert; 404 and other
                    // failures keep it open so the address can be corrected.
                    if (operationResult.IsSuccessful)
                    {
                        await _dialogService.ShowAlertDialogAsync(
                            resourceId: "ForgotPasswordSubmitSuccessMessage");

                        await _mvxNavigationService.Close(this);
                        return;
                    }

                    var failureCode = operationResult.FailureCode;

                    if (failureCode == (int)HttpStatusCode.Forbidden)
                    {
                        await _dialogService.ShowAlertDialogAsync(
                            resourceId: "LoginEmailsUnsupported");

                        await _mvxNavigationService.Close(this);
                        return;
                    }

                    if (failureCode == (int)HttpStatusCode.NotFound)
                    {
                        await _dialogService.ShowAlertDialogAsync(
                            resourceId: "LoginEmailNotFound");
                    }
                    else // BadRequest or other errors
                    {
                        // A null error is replaced by an empty string so the message formatting
                        // always gets an argument.
                        await _dialogService.ShowAlertDialogAsync(
                            resourceId: "ForgotPasswordSubmitFailureMessage",
                            args: operationResult.Error ?? string.Empty);
                    }
                }
                catch (UserDeniedSecurityTokenRefreshException)
                {
                    await _dialogService.ShowAlertDialogAsync(
                        resourceId: "LoginDeniedError");
                }
            }
        }

        #endregion

        #region Skip

        /// <summary>
        /// Reports the skip with the same flow-A identifiers as the view event so the two can be
        /// matched.
        /// </summary>
        private void Skip()
        {
            GetEvent<FlowEvents.Skipped>().Send(new FlowSkippedEventArgs
            {
                FlowType = FlowType.FlowA,
                Phase = FlowPhase.ForgotPassword,
                StepType = FlowStepType.ForgotPassword,
                StepOrdinal = 0
            });

            // The close task is not awaited, so Skip returns before navigation finishes.
            _mvxNavigationService.Close(this);
        }

        #endregion

        #endregion
    }
}
