/*
 * Builds the list of ensembles a search can be filtered by, where each EnsembleFilterItem pairs an
 * id and a name with a bindable selection flag. Initialize and Refresh fetch the ensembles from
 * ISearchFiltersService and rebuild Items, marking as selected those already in the service's
 * current filter. They also hook each item's PropertyChanged. Toggling an item writes the change
 * straight into that filter object, then raises notifications for the count and reset flag
 * together with the EnsemblesChanged event. Cleanup detaches those handlers.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;

namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    public class EnsembleFilterItem : MvxNotifyPropertyChanged
    {
        #region Fields

        private bool _isSelected;

        #endregion Fields

        #region Constructors

        public EnsembleFilterItem(string id, string name)
        {
            Id = id;
            Name = name;
        }

        #endregion

        #region Properties

        public string Id { get; }

        public string Name { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        #endregion

    }

    public class EnsemblesFilterViewModel : MvxViewModel
    {
        #region Fields

        /// <summary>
        /// Static, so every instance locks on the same object; it guards only the rebuild of the
        /// items in LoadItems.
        /// </summary>
        private static readonly object _syncRoot = new object();
        private readonly IMvxNavigationService _navigationService;
        private readonly ISearchFiltersService _searchFiltersService;

        private ISearchFilter _currentFilter;
        private MvxObservableCollection<EnsembleFilterItem> _items;

        #endregion Fields

        #region Constructors

        public EnsemblesFilterViewModel(IMvxNavigationService navigationService, ISearchFiltersService searchFiltersService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _searchFiltersService = searchFiltersService ?? throw new ArgumentNullException(nameof(searchFiltersService));
            _items = new MvxObservableCollection<EnsembleFilterItem>();
            ResetEnsemblesCommand = new MvxCommand(Reset);
        }

        #endregion Constructors

        #region Events

        public event EventHandler EnsemblesChanged;

        #endregion Events

        #region Properties

        public IMvxCommand ResetEnsemblesCommand { get; }

        public bool IsResetAvailable => SelectedEnsemblesCount > 0;

        /// <summary>
        /// Counted again on each read by walking all items.
        /// </summary>
        public int SelectedEnsemblesCount => _items.Count(x => x.IsSelected);

        public MvxObservableCollection<EnsembleFilterItem> Items => _items;

        #endregion Properties

        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadItems();
        }

        /// <summary>
        /// Unselects every ensemble.
        /// </summary>
        internal void Reset()
        {
            ClearSelection();
        }

        internal void ClearSelection()
        {
            // Works on a snapshot of the selected items. Each change runs ItemChangedHandler,
            // which removes the ensemble from the filter and raises the events, so clearing 3
            // selected items raises EnsemblesChanged 4 times, counting the final call.
            foreach (var item in _items.Where(x => x.IsSelected).ToList())
                item.IsSelected = false;
            OnEnsemblesChanged();
        }

        internal void Refresh()
        {
            // The task is discarded, so Refresh returns before the list is rebuilt.
            _ = LoadItems();
        }

        /// <summary>
        /// Lists the service's ensembles, selecting those the current filter holds.
        /// </summary>
        private async Task LoadItems()
        {
            // Awaited outside the lock, because C# does not allow await inside a lock statement.
            var ensembles = await _searchFiltersService.GetEnsembles();
            lock (_syncRoot)
            {
                // Read on every load, so the handlers write into whichever filter is current at
                // that moment.
                _currentFilter = _searchFiltersService.GetCurrentFilter();
                foreach (var item in _items)
                    item.PropertyChanged -= ItemChangedHandler;
                _items.Clear();
                foreach (var ensemble in ensembles)
                {
                    // IsSelected is set in the initializer, before the handler is attached, so the
                    // initial selection does not call AddEnsemble back into the filter. A null
                    // filter gives false through == true.
                    var item = new EnsembleFilterItem(ensemble.Id, ensemble.Name)
                    {
                        IsSelected = _currentFilter?.Ensembles.Any(x => x.Id == ensemble.Id) == true
                    };
                    item.PropertyChanged += ItemChangedHandler;
                    _items.Add(item);
                }
            }
            OnEnsemblesChanged();
        }

        #region Public methods

        /// <summary>
        /// Only detaches the handlers; the items stay in the list, and changing them no longer
        /// updates the filter or raises the events.
        /// </summary>
        protected internal void Cleanup()
        {
            foreach (var item in _items)
                item.PropertyChanged -= ItemChangedHandler;
        }

        #endregion public methods

        #region Private methods

        private void OnEnsemblesChanged()
        {
            RaisePropertyChanged(nameof(SelectedEnsemblesCount));
            RaisePropertyChanged(nameof(IsResetAvailable));
            EnsemblesChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ItemChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // Ignores changes to any other property and senders that are not EnsembleFilterItem.
            if (e.PropertyName != nameof(EnsembleFilterItem.IsSelected) || !(sender is EnsembleFilterItem item))
                return;

            // The selection goes straight into the filter the search reads.
            if (item.IsSelected)
                _currentFilter?.AddEnsemble(item.Id, item.Name);
            else
                _currentFilter?.RemoveEnsemble(item.Id);

            OnEnsemblesChanged();
        }

        #endregion Private methods
    }
}
