/*
 * Stores the dialog, library, user profile and navigation services used to save a score to the
 * library. Like the removal command, it validates every argument before assigning, so a
 * constructed instance always holds four non-null services. The class defines no other member.
 */
using System;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Services.PreviewScore;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    ///     Saves a score to the library
    /// </summary>
    public class SaveToLibraryCommand
    {
        private readonly IDialogService _dialogService;
        private readonly ILibraryService _libraryService;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IMvxNavigationService _navigationService;

        /// <summary>
        /// Parameters come in a different order from the fields: navigationService is third here,
        /// while its field is declared last.
        /// </summary>
        public SaveToLibraryCommand(
            IDialogService dialogService,
            ILibraryService libraryService,
            IMvxNavigationService navigationService,
            IUserProfileManager userProfileManager)
        {
            if (dialogService == null)
                throw new ArgumentNullException(nameof(dialogService));

            if (libraryService == null)
                throw new ArgumentNullException(nameof(libraryService));

            if (navigationService == null)
                throw new ArgumentNullException(nameof(navigationService));

            if (userProfileManager == null)
                throw new ArgumentNullException(nameof(userProfileManager));
            
            // Assignments follow the checks, so a null argument leaves no field written before the
            // exception propagates.
            _dialogService = dialogService;
            _libraryService = libraryService;
            _navigationService = navigationService;
            _userProfileManager = userProfileManager;
        }
    }
}
