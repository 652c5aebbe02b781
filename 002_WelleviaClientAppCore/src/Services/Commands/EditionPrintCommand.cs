using System.Runtime.CompilerServices;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Services.Printing;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    /// Orders a printed edition using the profile, print demand, payment, dialog and navigation
    /// services.
    /// </summary>
    public class EditionPrintCommand
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IPrintDemandService _printDemandService;
        private readonly IPrintPaymentService _printPaymentService;
        private readonly IDialogService _dialogService;
        private IMvxLog _log;

        /// <summary>
        /// The logger comes from the injected provider, unlike ContentLoader, which uses the static
        /// LogProvider.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EditionPrintCommand(IMvxNavigationService navigationService, IUserProfileManager userProfileManager,
            IPrintDemandService printDemandService, IPrintPaymentService printPaymentService, IDialogService dialogService,
            IMvxLogProvider logProvider)
        {
            _navigationService = navigationService;
            _userProfileManager = userProfileManager;
            _printDemandService = printDemandService;
            _printPaymentService = printPaymentService;
            _dialogService = dialogService;

            // The log is tagged with this type so entries can be filtered by command.
            _log = logProvider.GetLogFor<EditionPrintCommand>();
        }
    }
}
