/*
 * Declares one current search filter that is read, set from filter data, refreshed or reset, with
 * a FilterChanged event; ensembles and instruments load asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.Services
{
    public interface ISearchFiltersService
    {
        event EventHandler FilterChanged;

        Task<IList<EnsembleItem>> GetEnsembles();

        Task<IList<InstrumentRecord>> GetInstruments();

        ISearchFilter GetCurrentFilter();

        void SetCurrentFilter(SearchFilterData filterData);

        void RefreshCurrentFilter();

        /// <summary>
        /// Decides, for a given filter, whether it may be saved.
        /// </summary>
        bool CanSaveFilter(ISearchFilter filter);

        void Reset();
    }
}
