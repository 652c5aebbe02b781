/*
 * Stores the dialog, library, navigation and user profile services used to remove a score from the
 * library. The constructor checks all four arguments first and only then assigns the fields. So
 * either every field is set or ArgumentNullException is thrown and nothing is stored.
 */
using System;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Services.PreviewScore;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    ///     Removes a score from the library
    /// </summary>
    public class RemoveFromLibraryCommand
    {
        private readonly IDialogService _dialogService;
        private readonly ILibraryService _libraryService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IUserProfileManager _userProfileManager;

        public RemoveFromLibraryCommand(
            IDialogService dialogService,
            ILibraryService libraryService,
            IMvxNavigationService navigationService,
            IUserProfileManager userProfileManager)
        {
            // Checks run in parameter order, so when several arguments are null the exception
            // names the first, here dialogService before the others.
            if (dialogService == null)
                throw new ArgumentNullException(nameof(dialogService));

            if (libraryService == null)
                throw new ArgumentNullException(nameof(libraryService));

            if (navigationService == null)
                throw new ArgumentNullException(nameof(navigationService));

            if (userProfileManager == null)
                throw new ArgumentNullException(nameof(userProfileManager));
            
            _dialogService = dialogService;
            _libraryService = libraryService;
            _navigationService = navigationService;
            _userProfileManager = userProfileManager;
        }
    }
}
