/*
 * Shows the user's saved search filters, newest first, and lets each one be applied or deleted.
 * Each row is a SearchFilterItemViewModel that raises FilterSelected or DeleteRequested with its
 * model; this view model subscribes in Initialize and unsubscribes in ViewDestroy. Selecting
 * deserializes the model's JSON Data into the current filter of the search filters service and
 * closes the screen. Deleting removes the entry from the profile, then either resets the current
 * filter, when the deleted one matches it, or queries the saved filters again. It then drops the
 * row and closes the screen only in the first case.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services.UserProfile;
using MvxCommand = MvvmCross.Commands.MvxCommand;
using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    public class SavedFiltersViewModel : MvxViewModel
    {
        private readonly ISearchFiltersService _searchFilterService;
        private readonly IUserProfileService _userProfileService;
        private readonly IDialogService _dialogService;
        private readonly IMvxNavigationService _navigationService;
        /// <summary>
        /// Closes this screen; the task returned by Close is not awaited.
        /// </summary>
        private readonly MvxCommand _backCommand;
        private readonly MvxObservableCollection<SearchFilterItemViewModel> _items;

        public SavedFiltersViewModel(ISearchFiltersService searchFilterService, IUserProfileService userProfileService, IDialogService dialogService, IMvxNavigationService navigationService)
        {
            _searchFilterService = searchFilterService ?? throw new ArgumentNullException(nameof(searchFilterService));
            _userProfileService = userProfileService ?? throw new ArgumentNullException(nameof(userProfileService));
            _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));

            this._backCommand = new MvxCommand(() => this._navigationService.Close(this));

            // Created once and exposed through Items, so bindings keep the same collection
            // instance for the view model's life.
            this._items = new MvxObservableCollection<SearchFilterItemViewModel>();
        }

        #region Public Event Handlers

        /// <summary>
        /// Lists the saved filters, newest first.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            // A null result is treated as no filters, which leaves the list empty and
            // AnyFiltersSaved false.
            var filters = await this._userProfileService.GetFilters() ?? new List<SearchFilterModel>();
            // Sorted by CreatedAt descending, so a filter created two hours ago is listed above
            // one created two days ago.
            foreach (var filter in filters.OrderByDescending(x => x.CreatedAt))
            {
                var item = new SearchFilterItemViewModel(filter);
                // These handlers stay attached to the row until ViewDestroy detaches them.
                item.FilterSelected += SelectFilterHandler;
                item.DeleteRequested += DeleteFilterHandler;
                this.Items.Add(item);
            }
            // AnyFiltersSaved is computed from Items.Count, so adding rows does not notify
            // bindings of it; this raise does, once all rows are in.
            RaisePropertyChanged(nameof(AnyFiltersSaved));
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            // Detaching the handlers stops any row from calling back into this view model after
            // its view is destroyed.
            foreach (var item in this.Items)
            {
                item.FilterSelected -= SelectFilterHandler;
                item.DeleteRequested -= DeleteFilterHandler;
            }

        }

        #endregion

        #region Properties, Commands

        public IMvxCommand BackCommand => this._backCommand;
        public MvxObservableCollection<SearchFilterItemViewModel> Items => this._items;

        public bool AnyFiltersSaved => this.Items.Count > 0;

        #endregion

        #region Helper Functions
        private void SelectFilterHandler(object sender, SearchFilterActionEventArgs e)
        {
            // A null event args or a null model is ignored, so nothing is selected and the screen
            // stays open.
            if (e?.Model == null)
                return;


            // Null Data is passed on as an empty string, and the deserialized result replaces the
            // current filter before the screen closes.
            this._searchFilterService.SetCurrentFilter(JsonConvert.DeserializeObject<SearchFilterData>(e.Model.Data ?? string.Empty));
            this._navigationService.Close(this);
        }

        /// <summary>
        /// Declared async void because it is an event handler, so the awaits below finish after
        /// DeleteRequested has already returned to the row's DeleteCommand.
        /// </summary>
        private async void DeleteFilterHandler(object sender, SearchFilterActionEventArgs e)
        {
            if (e?.Model == null)
                return;

            // The sender must be the row itself, since that row is what gets removed from Items.
            if (!(sender is SearchFilterItemViewModel vm))
                return;

            // Read before the removal, because deleting the filter that is currently in use clears
            // the selection and closes the screen.
            var isFilterSelected = IsCurrentFilter(e.Model);

            // This call runs outside the try, so a failure here skips both the profile update and
            // the list removal.
            await this._userProfileService.DeleteEntry(e.Model.Id);

            try
            {
                // Deleting the selected filter clears the selection; deleting any other filter
                // pushes the changed filter list.
                if (isFilterSelected)
                    this._searchFilterService.Reset();
                else
                    await this._userProfileService.QuerySavedFilters();
            }
            catch (Exception exc)
            {
            }
            
            // The row is removed even if the profile update failed, because that exception is
            // caught and ignored.
            this.Items.Remove(vm);

            if (isFilterSelected)
                await this._navigationService.Close(this);
        }

        /// <summary>
        /// A saved filter is the one in use when it selects the same ensembles and instruments as
        /// the current filter.
        /// </summary>
        private bool IsCurrentFilter(SearchFilterModel model)
        {
            // Both sides are reduced to sorted ids, so order and instrument counts are ignored.
            // Saved instrument Uics 7 and 3 match current Uics 3 and 7 even with different counts,
            // while duplicates still matter: 3, 3 does not match 3.
            var current = this._searchFilterService.GetCurrentFilter();
            var data = JsonConvert.DeserializeObject<SearchFilterData>(model.Data ?? string.Empty);
            // No current filter or no deserialized data means no match, so the delete path then
            // queries saved filters instead of resetting the current filter.
            if (current == null || data == null)
                return false;

            // Null lists in the saved data count as empty, so a saved filter without instruments
            // matches a current filter with none.
            var ensembles = (data.Ensembles ?? new List<EnsembleItem>()).Select(x => x.Id).OrderBy(x => x);
            var instruments = (data.Instruments ?? new List<InstrumentItem>()).Select(x => x.Uic).OrderBy(x => x);
            return ensembles.SequenceEqual(current.Ensembles.Select(x => x.Id).OrderBy(x => x))
                && instruments.SequenceEqual(current.Instruments.Select(x => x.Uic).OrderBy(x => x));
        }

        #endregion

        #region ViewModels

        /// <summary>
        /// Wraps one saved filter for the list; delete and select are passed to the parent through
        /// events carrying the model.
        /// </summary>
        public class SearchFilterItemViewModel : MvxNotifyPropertyChanged
        {
            private readonly SearchFilterModel _searchFilterModel;

            public SearchFilterItemViewModel(SearchFilterModel searchFilterModel)
            {
                // The model is required because Name, CreatedAgo and both event payloads read from
                // it.
                _searchFilterModel = searchFilterModel ?? throw new ArgumentNullException(nameof(searchFilterModel));

                this.DeleteCommand = new MvxCommand(this.OnDeleteRequest);
                this.SelectCommand = new MvxCommand(this.OnSelectRequest);
            }

            #region Public Events

            public event EventHandler<SearchFilterActionEventArgs> DeleteRequested;
            public event EventHandler<SearchFilterActionEventArgs> FilterSelected;

            #endregion

            #region Properties, Commands

            public IMvxCommand DeleteCommand { get; private set; }
            public IMvxCommand SelectCommand { get; private set; }

            public string Name => this._searchFilterModel.Name;
            /// <summary>
            /// Recomputed on every read from the current UTC time; ToUniversalTime treats a
            /// CreatedAt of Unspecified kind as local time. No change notification is raised as
            /// time passes.
            /// </summary>
            public string CreatedAgo => FormatAgo(DateTime.UtcNow - this._searchFilterModel.CreatedAt.ToUniversalTime());

            #endregion

            #region Helper Functions

            /// <summary>
            /// Thresholds are checked from largest to smallest and the first match wins. 400 days
            /// gives one year ago and 45 days one month ago. 3 h 40 min gives the hours text with
            /// 3, because the cast truncates, and 90 minutes gives one hour ago. 5.9 minutes gives
            /// 5, and anything under two minutes, including a negative age, gives one minute ago.
            /// </summary>
            private static string FormatAgo(TimeSpan age)
            {
                if (age.TotalDays >= 365)
                    return AppResource.DateInterval_OneYearAgo;
                if (age.TotalDays >= 30)
                    return AppResource.DateInterval_OneMonthAgo;
                if (age.TotalDays >= 7)
                    return AppResource.DateInterval_OneWeekAgo;
                if (age.TotalDays >= 1)
                    return AppResource.DateInterval_OneDayAgo;
                if (age.TotalHours >= 2)
                    return string.Format(AppResource.DateInterval_HoursAgo, (int)age.TotalHours);
                if (age.TotalHours >= 1)
                    return AppResource.DateInterval_OneHourAgo;
                if (age.TotalMinutes >= 2)
                    return string.Format(AppResource.DateInterval_MinutesAgo, (int)age.TotalMinutes);
                return AppResource.DateInterval_OneMinutAgo;
            }

            private void OnDeleteRequest()
            {
                // The row passes itself as sender, which DeleteFilterHandler needs in order to
                // remove it, and its model as the payload.
                this.DeleteRequested?.Invoke(this, new SearchFilterActionEventArgs(_searchFilterModel));
            }


            private void OnSelectRequest()
            {
                this.FilterSelected?.Invoke(this, new SearchFilterActionEventArgs(_searchFilterModel));
            }
            #endregion
        }

        /// <summary>
        /// Carries the saved filter a row stands for; SelectFilterHandler and DeleteFilterHandler
        /// both do nothing when Model is null.
        /// </summary>
        public class SearchFilterActionEventArgs : EventArgs
        {
            public SearchFilterActionEventArgs(SearchFilterModel model)
            {
                this.Model = model;
            }

            public SearchFilterModel Model { get; set; }
        }
        #endregion
    }
}
