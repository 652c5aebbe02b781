/*
 * Keeps one shared search filter for the app and supplies the options it can be built from:
 * ensembles come from the server's filter groups, and instruments come from the local registry.
 * Callers read the filter with GetCurrentFilter. SetCurrentFilter replaces it, Reset clears it and
 * RefreshCurrentFilter announces it again. Each of these three raises FilterChanged, so listeners
 * re-read the filter through GetCurrentFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Threading;
using MvvmCross;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.Platform.Contracts.Search.Filters;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.Services
{
    public class SearchFiltersService : ISearchFiltersService
    {
        #region Fields

        private readonly IUserProfileManager _userProfileManager;
        private readonly IInstrumentRegistryService _instrumentRegistryService;

        /// <summary>
        /// Never null: it starts as an empty filter in the constructor and is only ever replaced by
        /// a newly built filter.
        /// </summary>
        private SearchFilter _currentFilter;

        #endregion

        #region Properties

        #endregion

        #region Events

        #endregion

        #region Lifecycle

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SearchFiltersService(
            IUserProfileManager userProfileManager,
            IInstrumentRegistryService instrumentRegistryService)
        {
            _userProfileManager = userProfileManager;
            _instrumentRegistryService = instrumentRegistryService;
            _currentFilter = new SearchFilter();
        }
        #endregion

        #region ISearchFiltersService implementation

        /// <summary>
        /// Raised with empty args, so handlers learn nothing from the event itself and must call
        /// GetCurrentFilter to see the new state.
        /// </summary>
        public event EventHandler FilterChanged;

        /// <summary>
        /// Ensembles are the server's filter groups (FilterGroupsResult), a list apart from the
        /// instrument registry, in the server's order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<IList<EnsembleItem>> GetEnsembles()
        {
            // The API client is resolved from the MvvmCross container on every call, not injected
            // like the other dependencies, so resolution fails here rather than at construction.
            var searchApi = Mvx.IoCProvider.Resolve<IPlatformInvoke<ISearchApi>>();
            var result = await searchApi.Invoke(api => api.GetAllFilterGroups(default(CancellationToken)));
            // A null response, or one with no groups, gives an empty list instead of throwing.
            return (result?.Groups ?? new FilterGroupItem[0])
                .Select(x => new EnsembleItem { Id = x.FilterGroupId, Name = x.FilterGroupDescription })
                .ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<IList<InstrumentRecord>> GetInstruments()
        {
            // A null registry list becomes an empty one. OrderBy is stable, so instruments that
            // share a DisplayOrder keep their registry order. The work runs synchronously and is
            // wrapped in an already completed task.
            IList<InstrumentRecord> instruments = (_instrumentRegistryService.List() ?? new List<InstrumentRecord>())
                .OrderBy(x => x.DisplayOrder)
                .ToList();
            return Task.FromResult(instruments);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ISearchFilter GetCurrentFilter()
        {
            // Returns the held instance itself, which stays valid until the next Set or Reset
            // swaps in a new one.
            return _currentFilter;
        }

        /// <summary>
        /// Only a filter that selects something is worth saving.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanSaveFilter(ISearchFilter filter)
        {
            return filter != null && filter.HasAnyItems;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshCurrentFilter()
        {
            // Fires the event without replacing the filter, so listeners re-read the same
            // instance.
            FilterChanged?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCurrentFilter(SearchFilterData filterData)
        {
            // The field is replaced before the event fires, so handlers already see the new
            // filter.
            _currentFilter = new SearchFilter(filterData);
            FilterChanged?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            _currentFilter = new SearchFilter();
            FilterChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }
}
