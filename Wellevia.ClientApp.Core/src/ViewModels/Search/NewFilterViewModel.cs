/*
 * Lets the user store the current search filter under a title. The validator checks the title
 * against its attributes only when saving runs, not while typing. A failed check sets
 * TitleValidationMessage, which turns CanSaveFilter and SaveFilterCommand off until the title is
 * edited. Initialize must finish before saving can be enabled, because CanSaveFilter also needs
 * IsInitialized. A valid save copies the current filter's ensembles and instruments, hands them
 * with the trimmed title to the user profile service, and closes the screen only when that call
 * returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;
using Wellevia.ClientApp.Core.Services.UserProfile;

namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    public partial class NewFilterViewModel : MvxViewModel
    {
        /// <summary>
        /// Lower bound passed to the StringLengthValidation on TitleString, together with an upper
        /// bound of 250.
        /// </summary>
        private const int TitleFieldMinimumLength = 3;

        private readonly ISearchFiltersService _searchFiltersService;
        private readonly IDialogService _dialogService;
        private readonly IUserProfileService _userProfileService;
        private readonly IValidator _validator;
        private readonly IMvxNavigationService _navigationService;

        private string _titleString;
        private string _validationMessage;
        private bool _isInitialized;

        public NewFilterViewModel(ISearchFiltersService searchFiltersService, IDialogService dialogService, IUserProfileService userProfileService, IValidator validator, IMvxNavigationService navigationService)
        {
            _searchFiltersService = searchFiltersService ?? throw new ArgumentNullException(nameof(searchFiltersService));
            _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
            _userProfileService = userProfileService ?? throw new ArgumentNullException(nameof(userProfileService));
            _validator = validator ?? throw new ArgumentNullException(nameof(validator));
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));

            this.BackCommand = new MvxCommand(this.Back);
            this.ClearTitleStringCommand = new MvxCommand(() => { this.TitleString = string.Empty; });
            // The can-execute check reads CanSaveFilter, but the command asks again only when
            // RaiseCanExecuteChanged is called, which the TitleValidationMessage setter does.
            this.SaveFilterCommand = new MvxAsyncCommand(this.SaveFilter, () => this.CanSaveFilter);
        }

        #region Properties

        public IMvxCommand BackCommand { get; private set; }
        public IMvxCommand SaveFilterCommand { get; private set; }
        public IMvxCommand ClearTitleStringCommand { get; private set; }

        /// <summary>
        /// Saving is allowed only after initialization and only while no title validation message
        /// is set.
        /// </summary>
        public bool CanSaveFilter => IsInitialized && string.IsNullOrWhiteSpace(TitleValidationMessage);

        /// <summary>
        /// Title
        /// </summary>
        [RegexValidation("NameAlphaRequired", @"^[\d\s*]*\p{L}[\p{L}\d\s*]*$", MessageSeverity.Error, Order = 1)]
        [StringLengthValidation(TitleFieldMinimumLength, 250, "NameLengthValidation", MessageSeverity.Error, Order = 2)]
        public string TitleString
        {
            // The regex rule needs at least one letter: any leading digits, whitespace or
            // asterisks, then a letter, then only letters, digits, whitespace or asterisks, so "2
            // Violins" matches while "123" and "Duo-A" do not.
            get => _titleString;
            set
            {
                // A changed title is checked again on save, so the earlier message goes.
                if (SetProperty(ref _titleString, value))
                    TitleValidationMessage = null;
            }
        }

        /// <summary>
        /// Holds the current title error text. A null or whitespace value means the title passed
        /// validation.
        /// </summary>
        public string TitleValidationMessage
        {
            get => _validationMessage;
            set
            {
                SetProperty(ref _validationMessage, value);
                // CanSaveFilter is computed, so its change is announced here for bindings, and the
                // command is told separately so that controls bound to it refresh their enabled
                // state.
                RaisePropertyChanged(() => CanSaveFilter);
                SaveFilterCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsInitialized
        {
            get => _isInitialized;
            private set => SetProperty(ref _isInitialized, value);
        }

        #endregion

        #region Lifecycle

        public override async Task Initialize()
        {
            await base.Initialize();
            IsInitialized = true;
        }

        #endregion

        #region Actions

        /// <summary>
        /// Saves the current filter under the entered title; an invalid title only shows its
        /// validation message.
        /// </summary>
        private async Task SaveFilter()
        {
            // Errors from an earlier attempt are cleared first, so the message read below belongs
            // to this attempt only.
            _validator.ClearValidationErrors();
            if (!_validator.IsValid(this))
            {
                // IsValid checks the whole view model, but only the TitleString error is shown.
                TitleValidationMessage = _validator.GetValidationErrorForField(nameof(TitleString));
                return;
            }

            TitleValidationMessage = null;
            // A null current filter, or null lists in it, gives empty lists; ToList copies the
            // sequences into new lists for the saved data.
            var filter = _searchFiltersService.GetCurrentFilter();
            var data = new SearchFilterData
            {
                Ensembles = filter?.Ensembles?.ToList() ?? new List<EnsembleItem>(),
                Instruments = filter?.Instruments?.ToList() ?? new List<InstrumentItem>()
            };

            // Validation ran on the untrimmed title but the service gets it trimmed, so "  Duo  "
            // is saved as "Duo". A false result leaves the screen open with no message.
            if (await _userProfileService.SaveFilter(TitleString?.Trim(), data))
                await _navigationService.Close(this);
        }

        private void Back()
        {
            _navigationService.Close(this);
        }

        #endregion
    }
}
