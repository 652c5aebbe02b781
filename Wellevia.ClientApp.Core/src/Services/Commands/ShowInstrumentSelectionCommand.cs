/*
 * Stores the dialog service, user profile manager and MvvmCross messenger given to its constructor
 * in read-only fields; building an instance does nothing else.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.ViewModels.Instrument;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class ShowInstrumentSelectionCommand
    {
        private readonly SemaphoreSlim _semaphore;
        private readonly IDialogService _dialogService;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IMvxMessenger _messenger;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowInstrumentSelectionCommand(IDialogService dialogService,
            IUserProfileManager userProfileManager, IMvxMessenger messenger)
        {
            // No argument is checked for null; each is stored exactly as given.
            _dialogService = dialogService;
            _userProfileManager = userProfileManager;
            _messenger = messenger;
        }
    }
}
