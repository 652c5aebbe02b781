/*
 * Keeps the navigation, search filters and dialog services for saving a new search filter; the
 * constructor rejects a null argument with ArgumentNullException, checking all three before
 * assigning any field.
 */
using System;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class SaveNewFilterCommand
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly ISearchFiltersService _searchFiltersService;
        private readonly IDialogService _dialogService;

        public SaveNewFilterCommand(
            IMvxNavigationService navigationService,
            ISearchFiltersService searchFiltersService,
            IDialogService dialogService)
        {
            if (navigationService == null)
                throw new ArgumentNullException(nameof(navigationService));

            if (searchFiltersService == null)
                throw new ArgumentNullException(nameof(searchFiltersService));

            if (dialogService == null)
                throw new ArgumentNullException(nameof(dialogService));

            // Reached only when all three checks pass, and the fields are readonly, so each stays
            // non-null for the lifetime of the instance.
            _navigationService = navigationService;
            _searchFiltersService = searchFiltersService;
            _dialogService = dialogService;
        }
    }
}
