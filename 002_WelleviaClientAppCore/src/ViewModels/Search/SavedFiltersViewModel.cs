using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Definitions;
using Wellevia.ClientApp.Core.Messaging;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using System;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.Shared.Definitions;
using MvxCommand = MvvmCross.Commands.MvxCommand;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.MvxResult;
using Wellevia.Platform.Contracts.Exceptions;

namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    public class SavedFiltersViewModel : MvxViewModel
    {
        private readonly ISearchFiltersService _searchFilterService;
        private readonly IUserProfileService _userProfileService;
        private readonly IDialogService _dialogService;
        private readonly IMvxNavigationService _navigationService;
        private readonly MvxCommand _backCommand;
        private readonly MvxObservableCollection<SearchFilterItemViewModel> _items;

        public SavedFiltersViewModel(ISearchFiltersService searchFilterService, IUserProfileService userProfileService, IDialogService dialogService, IMvxNavigationService navigationService)
        {
            _searchFilterService = searchFilterService ?? throw new ArgumentNullException(nameof(searchFilterService));
            _userProfileService = userProfileService ?? throw new ArgumentNullException(nameof(userProfileService));
            _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));

            this._backCommand = new MvxCommand(() => this._navigationService.Close(this));

            this._items = new MvxObservableCollection<SearchFilterItemViewModel>();
        }

        #region Public Event Handlers

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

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


            this._userProfileService.SelectSearchFilter(e.Model.Id);
            this._navigationService.Close(this);
        }

        private async void DeleteFilterHandler(object sender, SearchFilterActionEventArgs e)
        {
            if (e?.Model == null)
                return;

            if (!(sender is SearchFilterItemViewModel vm))
                return;

            // Read before the removal, because deleting the filter that is currently in use clears
            // the selection and closes the screen.
            var isFilterSelected = e.Model.IsDefault;

            // This call runs outside the try, so a failure here skips both the profile update and
            // the list removal.
            await this._searchFilterService.RemoveFilter(e.Model.Id);

            try
            {
                // Deleting the selected filter clears the selection; deleting any other filter
                // pushes the changed filter list.
                if (isFilterSelected)
                    await this._userProfileService.SelectSearchFilter(null);
                else
                    await this._userProfileService.PushSearchFilters();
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
            public string CreatedAgo => this._searchFilterModel.CreatedAgo;

            #endregion

            #region Helper Functions

            private void OnDeleteRequest()
            {
                this.DeleteRequested?.Invoke(this, new SearchFilterActionEventArgs(_searchFilterModel));
            }


            private void OnSelectRequest()
            {
                this.FilterSelected?.Invoke(this, new SearchFilterActionEventArgs(_searchFilterModel));
            }
            #endregion
        }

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
