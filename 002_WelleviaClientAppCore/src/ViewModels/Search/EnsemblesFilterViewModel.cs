using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using System;
using System.ComponentModel;

namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    /// <summary>
    /// One selectable ensemble in the filter list; raises change notification so the parent can
    /// track selection.
    /// </summary>
    public class EnsembleFilterItem : MvxNotifyPropertyChanged
    {
        #region Fields

        private bool _isSelected;

        #endregion Fields

        #region Constructors

        public EnsembleFilterItem(string id, string name)
        {
        }

        #endregion

        #region Properties

        public string Id { get; }

        public string Name { get; }

        public bool IsSelected
        {
            set
            {
            }
        }

        #endregion

    }

    public class EnsemblesFilterViewModel : MvxViewModel
    {
        #region Fields

        /// <summary>
        /// Static lock shared across all filter instances.
        /// </summary>
        private static readonly object _syncRoot = new object();
        private readonly IMvxNavigationService _navigationService;
        private readonly ISearchFiltersService _searchFiltersService;

        /// <summary>
        /// Filter the selections are applied to.
        /// </summary>
        private ISearchFilter _currentFilter;
        private MvxObservableCollection<EnsembleFilterItem> _items;

        #endregion Fields

        #region Constructors

        public EnsemblesFilterViewModel(IMvxNavigationService navigationService, ISearchFiltersService searchFiltersService)
        {
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Raised when the set of selected ensembles changes, so search results can be refreshed.
        /// </summary>
        public event EventHandler EnsemblesChanged;

        #endregion Events

        #region Properties

        public IMvxCommand ResetEnsemblesCommand { get; }

        /// <summary>
        /// Shows whether a reset is offered, based on the current selection.
        /// </summary>
        public bool IsResetAvailable { get; }

        public int SelectedEnsemblesCount { get; }

        public MvxObservableCollection<EnsembleFilterItem> Items { get; }

        #endregion Properties

        internal void Reset()
        {
        }

        internal void Refresh()
        {
        }

        #region Public methods

        /// <summary>
        /// Detaches what the view model attached so the items can be released.
        /// </summary>
        protected internal void Cleanup()
        {
        }

        #endregion public methods

        #region Private methods

        private void OnEnsemblesChanged()
        {
        }

        /// <summary>
        /// Listens to item property changes so a selection toggle updates the count and raises
        /// EnsemblesChanged.
        /// </summary>
        private void ItemChangedHandler(object sender, PropertyChangedEventArgs e)
        {
        }

        #endregion Private methods
    }
}
