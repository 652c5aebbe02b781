/*
 * Keeps the instrument choices of a search filter. Initialize loads every instrument from the
 * filters service, wraps each in an InstrumentFilterItem that starts selected if the current
 * filter holds it, and splits the items between Items and SelectedItems. Each item's property
 * changes go through ItemChangedHandler, which writes the selection and count straight into the
 * current filter, keeps SelectedItems ordered by DisplayOrder and raises InstrumentsChanged.
 * Setting SearchTerm hands the scheduler a call that runs Refresh, which refills Items with the
 * names that contain the term. Initialize must run before Reset, Refresh or the commands are used,
 * because Items is null until then.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Wellevia.ClientApp.Core.Services.UserProfile;
using System.ComponentModel;
using Wellevia.ClientApp.Core.Utils;
using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    public class InstrumentsFilterViewModel : MvxViewModel
    {
        /// <summary>
        /// Static, so every instance shares this one lock, and it guards only the clear-and-refill
        /// of Items in Refresh.
        /// </summary>
        private static readonly object _syncRoot = new object();

        private readonly ISearchFiltersService _searchFiltersService;
        private readonly Scheduler _launcher;
        private readonly IMvxNavigationService _navigationService;

        private readonly List<InstrumentFilterItem> _allItems;
        /// <summary>
        /// Runs the property-change notifications. The default calls the action at once on the
        /// current thread.
        /// </summary>
        private readonly Action<Action> _populatorInvoker;

        private ISearchFilter _currentFilter;
        private MvxObservableCollection<InstrumentFilterItem> _items;
        
        private string _searchTerm;

        public InstrumentsFilterViewModel(IMvxNavigationService navigationService, ISearchFiltersService searchFiltersService, Action<Action> populatorInvoker = null)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _searchFiltersService = searchFiltersService ?? throw new ArgumentNullException(nameof(searchFiltersService));
            _populatorInvoker = populatorInvoker ?? (r => r());

            this.ResetInstrumentsCommand = new MvxCommand(this.Reset);
            // Setting SearchTerm to empty also schedules a refresh, which then lists every item.
            this.ClearSearchCommand = new MvxCommand(() => { this.SearchTerm = string.Empty; });

            this._allItems = new List<InstrumentFilterItem>();
            this.SelectedItems = new MvxObservableCollection<InstrumentFilterItem>();

            _launcher = new Scheduler(ScheduleSearchCall);
        }

        #region Public Events

        public event EventHandler InstrumentsChanged;

        #endregion

        #region Properties

        public IMvxCommand ResetInstrumentsCommand { get; private set; }
        public bool IsResetAvailable => SelectedInstrumentsCount > 0;

        public int SelectedInstrumentsCount => SelectedItems.Count;
        public MvxObservableCollection<InstrumentFilterItem> SelectedItems { get; private set; }

        public string SearchTerm
        {
            get => _searchTerm;
            set
            {
                SetProperty(ref _searchTerm, value);

                // Every set, even to the same value, hands 400 to the scheduler, and the
                // scheduler's callback runs Refresh.
                _launcher.Schedule(400);
            }
        }
        public IMvxCommand ClearSearchCommand { get; private set; }

        public MvxObservableCollection<InstrumentFilterItem> Items
        {
            get => _items;
            protected set => SetProperty(ref _items, value);
        }
        #endregion

        #region Actions

        /// <summary>
        /// Lists the service's instruments; those in the current filter start selected with their
        /// count.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            var instruments = await _searchFiltersService.GetInstruments();
            _currentFilter = _searchFiltersService.GetCurrentFilter();
            this.Items = new MvxObservableCollection<InstrumentFilterItem>();
            // Detaches the handlers from the previous items, so a repeated Initialize doesn't
            // leave old items writing to the filter.
            foreach (var item in this._allItems)
                item.PropertyChanged -= ItemChangedHandler;
            this._allItems.Clear();
            foreach (var instrument in instruments)
            {
                var selected = _currentFilter?.Instruments.FirstOrDefault(x => x.Uic == instrument.Uic);
                InstrumentFilterItem item = null;
                // item is declared first so that the toggle lambda can capture it. An instrument
                // absent from the filter starts with a count of 1. IsSelected is set in the
                // initializer, before the handler is attached, so loading writes nothing back to
                // the filter.
                item = new InstrumentFilterItem(instrument.Uic, instrument.Name, selected?.Count ?? 1, instrument.DisplayOrder, () => item.IsSelected = !item.IsSelected)
                {
                    IsSelected = selected != null
                };
                item.PropertyChanged += ItemChangedHandler;
                this._allItems.Add(item);
            }
            Reset();
        }

        internal void Reset()
        {
            this.SelectedItems.Clear();
            this.Items.Clear();
            // Items holds the unselected items in service order, and SelectedItems holds the
            // selected ones sorted by DisplayOrder.
            this.Items.AddRange(this._allItems.Where(x => x.IsSelected == false));
            this.SelectedItems.AddRange(this._allItems.Where(x => x.IsSelected).OrderBy(x => x.DisplayOrder));
            InvokePopulator(() =>
            {
                RaisePropertyChanged(nameof(this.SelectedInstrumentsCount));
                RaisePropertyChanged(nameof(this.IsResetAvailable));
            });
        }

        /// <summary>
        /// Unselects every instrument, so each one is listed again with the unselected ones.
        /// </summary>
        internal void ClearSelection()
        {
            // ToList takes a snapshot of the selection first, because each change runs
            // ItemChangedHandler, which edits the filter and SelectedItems.
            foreach (var item in this._allItems.Where(x => x.IsSelected).ToList())
                item.IsSelected = false;
            Reset();
        }

        internal void Refresh()
        {
            var isSearchAvailable = !string.IsNullOrEmpty(this.SearchTerm);
            // This query is lazy and runs inside the lock. The match is a case-insensitive
            // substring test on Name, and unlike Reset it keeps selected items too. With no term,
            // every item passes.
            var data = this._allItems
                .Where(x => isSearchAvailable? x.Name.ToLowerInvariant().Contains(this.SearchTerm.ToLowerInvariant()): true);

            lock (_syncRoot)
            {
                this.Items.Clear();
                this.Items.AddRange(data);
                InvokePopulator(() => this.RaisePropertyChanged(nameof(this.Items)));
            }
        }

        /// <summary>
        /// Disposes the search scheduler. Call it once the view model is done.
        /// </summary>
        protected internal void Cleanup()
        {
            this._launcher.Dispose();
        }

        #endregion

        #region Private Helpers

        private void InvokePopulator(Action action)
        {
            _populatorInvoker?.Invoke(action);
        }

        private void ScheduleSearchCall()
        {
            this.Refresh();
        }

        /// <summary>
        /// Only IsSelected changes move an item into or out of SelectedItems; a selected item's
        /// count goes into the filter; other property changes are ignored.
        /// </summary>
        private void ItemChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // A count change on a selected item updates that item's entry in the filter. A count
            // change on an unselected item leaves the filter alone.
            if (e.PropertyName == nameof(InstrumentFilterItem.Count) && sender is InstrumentFilterItem counted && counted.IsSelected)
                _currentFilter?.AddOrUpdateInstrument(counted.Uic, counted.Name, counted.Count);

            if (e.PropertyName != nameof(InstrumentFilterItem.IsSelected))
                return;

            if (!(sender is InstrumentFilterItem instrumentItem))
                return;

            // The selection goes straight into the filter the search reads.
            if (instrumentItem.IsSelected)
                _currentFilter?.AddOrUpdateInstrument(instrumentItem.Uic, instrumentItem.Name, instrumentItem.Count);
            else
                _currentFilter?.RemoveInstrument(instrumentItem.Uic);

            if (instrumentItem.IsSelected)
                this.SelectedItems.Insert(this.SelectedItems.Count(o => o.DisplayOrder <= instrumentItem.DisplayOrder), instrumentItem);
            else
                this.SelectedItems.Remove(instrumentItem);

            InvokePopulator(() =>
            {
                RaisePropertyChanged(nameof(this.SelectedInstrumentsCount));
                RaisePropertyChanged(nameof(this.IsResetAvailable));
            });

            // Raised only for selection changes, not for count changes.
            this.InstrumentsChanged?.Invoke(this, new EventArgs());
        }

        #endregion
    }
}
