/*
 * Holds the navigation, dialog and authentication services for logging out; the constructor only
 * validates and stores them, and the class has no other member.
 */
using System;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Security;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class LogoutCommand
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly IAuthenticationHandler _authenticationHandler;

        public LogoutCommand(
            IMvxNavigationService navigationService,
            IDialogService dialogService,
            IAuthenticationHandler authenticationHandler)
        {
            // Each `??` throw either assigns the field or raises ArgumentNullException for that
            // parameter; the checks run in parameter order, so with several nulls the first one is
            // reported.
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
            _authenticationHandler = authenticationHandler ?? throw new ArgumentNullException(nameof(authenticationHandler));
        }
    }
}
