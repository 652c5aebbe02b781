/*
 * Drives the search filter screen. It builds one ensembles filter view model and one instruments
 * filter view model, and listens to their change events. It then re-raises its own derived flags
 * so the view can enable saving, applying and going back. Selection itself happens on child
 * screens reached through navigation. Each time the screen appears, both lists re-initialise, the
 * current filter is read from the filter service, and the state switches between Update and Save.
 * Done refreshes the current filter in the service, completes CloseCompletionSource with true and
 * closes with result true, while Back only closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Xamarin.Essentials;

namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    public partial class FilterSelectionViewModel : MvxViewModel, IMvxViewModelResult<bool>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly ISearchFiltersService _searchFiltersService;
        private readonly IDialogService _dialogService;
        private readonly IUserProfileService _userProfileService;
        private readonly IMvxLog _log;
        /// <summary>
        /// Read from the filter service each time the view appears.
        /// </summary>
        private ISearchFilter _currentFilter;

        public FilterSelectionViewModel(IMvxNavigationService navigationService,
                                        ISearchFiltersService searchFiltersService,
                                        IDialogService dialogService,
                                        IUserProfileService userProfileService)
        {
            _navigationService = navigationService;
            _searchFiltersService = searchFiltersService;
            _dialogService = dialogService;
            _userProfileService = userProfileService;

            // Both child view models share this screen's navigation and filter services. Their
            // change events go to one handler, so the counts and the can-save and can-apply flags
            // shown here follow each change in either list.
            EnsemblesFilter = new EnsemblesFilterViewModel(navigationService, searchFiltersService);
            InstrumentsFilter = new InstrumentsFilterViewModel(navigationService, searchFiltersService);
            EnsemblesFilter.EnsemblesChanged += FilterChangedHandler;
            InstrumentsFilter.InstrumentsChanged += FilterChangedHandler;

            SelectEnsembleFilter = new MvxCommand(SelectEnsembleFilterHanlder);
            SelectInstrumentFilter = new MvxCommand(SelectInstrumentFilterHanlder);
            ClearFiltersCommand = new MvxCommand(ClearFiltersHandler);
            ViewSavedFiltersCommand = new MvxCommand(InvalidateFilterSelectionPageState);
            DoneCommand = new MvxAsyncCommand(async () =>
            {
                await ApplyFilters();
            });
            BackCommand = new MvxAsyncCommand(async () =>
            {
                await _navigationService.Close(this);
            });
            // Can execute only in the Update or Save state. The only place that raises
            // CanExecuteChanged for it is RefreshCommands, called from the CurrentState setter.
            SaveFilterCommand = new MvxCommand(() => _navigationService.Navigate<NewFilterViewModel>(),
                                               () => CurrentState == FilterState.Update || CurrentState == FilterState.Save);
        }

        public IMvxCommand SelectEnsembleFilter { get; }

        public IMvxCommand SelectInstrumentFilter { get; }

        public IMvxCommand ClearFiltersCommand { get; }

        public IMvxCommand ViewSavedFiltersCommand { get; }

        public IMvxAsyncCommand DoneCommand { get; }

        public IMvxAsyncCommand BackCommand { get; }

        public IMvxCommand SaveFilterCommand { get; }

        /// <summary>
        /// True when either child holds at least one selection. It is computed on each read, so the
        /// view only picks up a change when PropertyChanged is raised for it, as the change
        /// handlers and ViewAppearing do.
        /// </summary>
        public bool IsAnyFilterSelected => EnsemblesFilter.SelectedEnsemblesCount > 0 || InstrumentsFilter.SelectedInstrumentsCount > 0;

        public bool IsBackAvailable => IsAnyFilterSaved;

        /// <summary>
        /// Back is offered only when this is true. The setter raises PropertyChanged for
        /// IsBackAvailable because that property just reads this one.
        /// </summary>
        public bool IsAnyFilterSaved
        {
            get => _isAnyFilterSaved;
            set
            {
                _isAnyFilterSaved = value;
                RaisePropertyChanged(() => IsBackAvailable);
            }
        }

        /// <summary>
        /// In Update the filter can always be saved; in Save it needs a selection. For example,
        /// Save with 0 ensembles and 2 instruments selected gives true, while 0 and 0 gives false.
        /// </summary>
        public bool CanSaveFilter => CurrentState == FilterState.Update || (CurrentState == FilterState.Save && IsAnyFilterSelected);

        public bool CanApplyFilter => IsAnyFilterSelected;

        private bool _isAnyFilterSaved;
        private FilterState _currentState;

        /// <summary>
        /// Setting the state re-evaluates the save command's can-execute. It does not raise
        /// PropertyChanged for CanSaveFilter, so callers such as ViewAppearing raise that
        /// themselves.
        /// </summary>
        public FilterState CurrentState
        {
            get => _currentState;
            set
            {
                _currentState = value;
                RefreshCommands();
            }
        }

        public EnsemblesFilterViewModel EnsemblesFilter { get; }

        public int SelectedEnsemblesCount => EnsemblesFilter.SelectedEnsemblesCount;

        public InstrumentsFilterViewModel InstrumentsFilter { get; }

        public int SelectedInstrumentsCount => InstrumentsFilter.SelectedInstrumentsCount;

        /// <summary>
        /// Completed with true by ApplyFilters, or cancelled in ViewDestroy when the view finishes
        /// first. A caller awaiting it sees either the result or a cancellation.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // After Done the result is already set, so this test finds the task completed and
            // leaves it alone. It only cancels when the view goes away another way, such as
            // through Back.
            if (viewFinishing && CloseCompletionSource?.Task.IsCompleted == false && !CloseCompletionSource.Task.IsFaulted)
                CloseCompletionSource.TrySetCanceled();

            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// The child lists are initialised one after the other, ensembles first; ViewAppearing
        /// repeats this on each appearance.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            await EnsemblesFilter.Initialize();
            await InstrumentsFilter.Initialize();
        }

        public override async void ViewAppearing()
        {
            base.ViewAppearing();
            // The child screens may have changed the current filter; both lists read it again.
            await EnsemblesFilter.Initialize();
            await InstrumentsFilter.Initialize();
            _currentFilter = _searchFiltersService.GetCurrentFilter();
            // With a filter already saved the screen edits it (Update); otherwise it offers to
            // save a new one (Save).
            CurrentState = IsAnyFilterSaved ? FilterState.Update : FilterState.Save;
            RaisePropertyChanged(() => IsAnyFilterSelected);
            RaisePropertyChanged(() => CanSaveFilter);
            RaisePropertyChanged(() => CanApplyFilter);
        }

        private void FilterClearedHandler(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => IsAnyFilterSelected);
            RaisePropertyChanged(() => CanSaveFilter);
            RaisePropertyChanged(() => CanApplyFilter);
        }

        /// <summary>
        /// Raised by either child list. It refreshes every derived value the view binds to,
        /// including both counts, which read through to the children.
        /// </summary>
        private void FilterChangedHandler(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => IsAnyFilterSelected);
            RaisePropertyChanged(() => SelectedEnsemblesCount);
            RaisePropertyChanged(() => SelectedInstrumentsCount);
            RaisePropertyChanged(() => CanSaveFilter);
            RaisePropertyChanged(() => CanApplyFilter);
        }

        private void SelectEnsembleFilterHanlder()
        {
            _navigationService.Navigate<EnsemblesFilterViewModel>();
        }

        private void SelectInstrumentFilterHanlder()
        {
            _navigationService.Navigate<InstrumentsFilterViewModel>();
        }

        private void OnFilterStateChanged(FilterState state)
        {
            CurrentState = state;
        }

        /// <summary>
        /// Clears both child selections and raises IsAnyFilterSelected so the view reads it again.
        /// </summary>
        private void ClearFiltersHandler()
        {
            EnsemblesFilter.ClearSelection();
            InstrumentsFilter.ClearSelection();
            RaisePropertyChanged(() => IsAnyFilterSelected);
        }

        /// <summary>
        /// Opens the saved filters screen.
        /// </summary>
        private void InvalidateFilterSelectionPageState()
        {
            _navigationService.Navigate<SavedFiltersViewModel>();
        }

        private void RefreshCommands()
        {
            SaveFilterCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The filter screens write their selection into the current filter; applying tells the
        /// search it changed and closes with true.
        /// </summary>
        private async Task ApplyFilters()
        {
            // Order matters here: the result is set before Close, so the ViewDestroy check that
            // follows finds the task already completed.
            _searchFiltersService.RefreshCurrentFilter();
            CloseCompletionSource?.TrySetResult(true);
            // The true passed here is the IMvxViewModelResult<bool> result handed back to the
            // screen that navigated here.
            await _navigationService.Close(this, true);
        }
    }
}
