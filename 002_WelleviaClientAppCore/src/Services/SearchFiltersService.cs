using System;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Keeps the current catalogue search filter and raises FilterChanged when it changes.
    /// </summary>
    public class SearchFiltersService : ISearchFiltersService
    {
        #region Fields

        private readonly IUserProfileManager _userProfileManager;
        private readonly IInstrumentRegistryService _instrumentRegistryService;

        /// <summary>
        /// The one filter shared by every caller of this service; Reset and SetCurrentFilter both
        /// replace it.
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
        }
        #endregion

        #region ISearchFiltersService implementation

        /// <summary>
        /// Handlers get no filter in the event args and have to read the current filter from the
        /// service.
        /// </summary>
        public event EventHandler FilterChanged;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshCurrentFilter()
        {
        }

        /// <summary>
        /// Builds the current filter from the given data instead of keeping the data object as it
        /// is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCurrentFilter(SearchFilterData filterData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
        }
        #endregion
    }
}
