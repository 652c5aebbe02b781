/*
 * Collects an email address, checks it with the validation attributes on Email through the
 * injected validator, and asks the identity service to mail a sign-in link to it. Prepare may fill
 * the field from LoginParams, and each set of Email goes through SetValidatedProperty, which
 * stores the value, reruns validation over the whole view model and refreshes CanSubmit.
 * SubmitCommand shows the current validation error through the EmailValidationMessage setter when
 * CanSubmit is false. Otherwise it sends the request behind a spinner, then either confirms and
 * closes or shows the first error. BackCommand only closes.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    public partial class MagicLinkViewModel : MvxViewModel<LoginParams>, IClosableViewModel
    {
        private readonly IMvxNavigationService _mvxNavigationService;
        private readonly IValidator _validator;
        private readonly IIdentityService _identityService;
        private readonly IDialogService _dialogService;
        private string _email;

        public MagicLinkViewModel(
            IMvxNavigationService mvxNavigationService,
            IValidator validator,
            IIdentityService identityService,
            IDialogService dialogService)
        {
            _mvxNavigationService = mvxNavigationService;
            _validator = validator;
            _identityService = identityService;
            _dialogService = dialogService;

            BackCommand = new MvxAsyncCommand(async () =>
            {
                await _mvxNavigationService.Close(this);
            });
            SubmitCommand = new MvxAsyncCommand(SubmitRequest);
        }

        public IMvxAsyncCommand BackCommand { get; }

        public IMvxAsyncCommand SubmitCommand { get; }

        [RequiredValidation("EmailIsRequired", MessageSeverity.Error, Order = 1)]
        [EmailValidation("EmailFormatIncorrect", MessageSeverity.Error, Order = 2)]
        [StringLengthValidation(6, 250, "EmailLengthValidation", MessageSeverity.Error, Order = 3)]
        public string Email
        {
            get => _email;
            set => SetValidatedProperty(ref _email, value, nameof(Email));
        }

        /// <summary>
        /// Whitespace-only text such as "   " is rejected here without asking the validator;
        /// otherwise the validator's stored error for Email decides.
        /// </summary>
        public bool CanSubmit => !string.IsNullOrWhiteSpace(_email) && GetError(nameof(Email)) == null;

        /// <summary>
        /// Write-only: assigning a message shows it as an error dialog, and the task from ShowError
        /// is not awaited.
        /// </summary>
        public string EmailValidationMessage
        {
            set
            {
                _dialogService.ShowError(value);
            }
        }

        /// <summary>
        /// The address typed on the sign-in screen, if any, fills the field.
        /// </summary>
        public override void Prepare(LoginParams parameter)
        {
            if (!string.IsNullOrWhiteSpace(parameter?.Email))
            {
                Email = parameter.Email;
            }
        }

        /// <summary>
        /// Validation runs after the field is stored so errors reflect the new value, and CanSubmit
        /// is raised even when SetProperty saw no change.
        /// </summary>
        private void SetValidatedProperty(ref string field, string value, string propertyName)
        {
            SetProperty(ref field, value, propertyName);
            _validator.IsValid(this);
            RaisePropertyChanged(nameof(CanSubmit));
        }

        private string GetError(string propertyName)
        {
            return _validator.GetValidationErrorForField(propertyName);
        }

        /// <summary>
        /// Asks the identity service to mail a sign-in link to the address; invalid input shows
        /// its validation message instead.
        /// </summary>
        private async Task SubmitRequest()
        {
            if (!CanSubmit)
            {
                // Validation is rerun first so a field that was never set still has an error to
                // read; if the validator returns none, the required-email message is shown.
                _validator.IsValid(this);
                EmailValidationMessage = GetError(nameof(Email)) ?? AppResource.EmailIsRequired;
                return;
            }

            OperationResult result;
            await _dialogService.ShowSpinner();
            try
            {
                // The address is trimmed before sending, and CancellationToken.None means the
                // request cannot be cancelled from this screen.
                result = await _identityService.GetMagicLink(_email.Trim(), CancellationToken.None);
            }
            finally
            {
                // Runs even when GetMagicLink throws, so the spinner is never left showing; the
                // exception then propagates.
                await _dialogService.HideSpinner();
            }

            if (result.IsSuccessful)
            {
                await _dialogService.ShowAsync(AppResource.MagicLinkSent, AppResource.GetYourMagicLink, AppResource.Ok);
                await _mvxNavigationService.Close(this);
            }
            else if (!result.IsCanceled)
            {
                await _dialogService.ShowError(result.Errors?.FirstOrDefault() ?? AppResource.SomethingWentWrong);
            }
        }
    }
}
