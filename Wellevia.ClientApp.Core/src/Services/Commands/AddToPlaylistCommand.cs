/*
 * Stores the dialog, navigation and user-profile services passed to the constructor, each in a
 * read-only field that only this class can reach.
 */
using System.Runtime.CompilerServices;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ViewModels.Playlist;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class AddToPlaylistCommand
    {
        private readonly IDialogService _dialogService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IUserProfileManager _userProfileManager;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AddToPlaylistCommand(IDialogService dialogService, IMvxNavigationService navigationService, IUserProfileManager userProfileManager)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            _userProfileManager = userProfileManager;
        }
    }
}
