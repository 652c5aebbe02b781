/*
 * Keeps the MvvmCross navigation service passed to its constructor in a read-only field; creating
 * an instance navigates nowhere.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Platform.Contracts;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class ShowSettingsCommand
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly SemaphoreSlim _semaphore;

        private bool _commandExecuted;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowSettingsCommand(IMvxNavigationService navigationService)
        {
            // Stored as given, without a null check.
            _navigationService = navigationService;
        }
    }
}
