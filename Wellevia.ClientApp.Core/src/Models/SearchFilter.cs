/*
 * Keeps an editable search filter made of two lists: instruments keyed by an integer code and
 * ensembles keyed by a string id, both exposed read-only. The filter can be seeded from a
 * SearchFilterData, whose lists are copied first. Each add or update, each clear and each remove
 * that finds a match sets IsChanged to true; this class never sets it back to false.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using Polly;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Search;

namespace Wellevia.ClientApp.Core.Models
{
    public class SearchFilter : ISearchFilter
    {
        private List<InstrumentItem> _instruments;
        private List<EnsembleItem> _ensembles;

        /// <summary>
        /// Set by every edit here; callers read it and may reset it.
        /// </summary>
        public bool IsChanged { get; set; }

        public IReadOnlyCollection<InstrumentItem> Instruments => _instruments;
        public IReadOnlyCollection<EnsembleItem> Ensembles => _ensembles;

        public bool HasAnyItems =>
            _instruments.Any() || _ensembles.Any();


        public SearchFilter()
        {
            _instruments = new List<InstrumentItem>();
            _ensembles = new List<EnsembleItem>();
        }

        /// <summary>
        /// filterData or either of its lists may be null; the private constructor turns a null list
        /// into an empty one.
        /// </summary>
        public SearchFilter(SearchFilterData filterData)
            : this(filterData?.Ensembles, filterData?.Instruments)
        {
        }

        private SearchFilter(IEnumerable<EnsembleItem> ensembles, IEnumerable<InstrumentItem> instruments)
        {
            // ToList copies the incoming sequence, so later adds and removes here leave the
            // caller's list unchanged.
            _instruments = instruments?.ToList() ?? new List<InstrumentItem>();
            _ensembles = ensembles?.ToList() ?? new List<EnsembleItem>();
        }

        public void Clear()
        {
            ClearEnsembles();
            ClearInstruments();
        }

        /// <summary>
        /// IsChanged is set even when the list was already empty, so Clear on an empty filter still
        /// marks it changed.
        /// </summary>
        public void ClearEnsembles()
        {
            _ensembles.Clear();
            IsChanged = true;
        }

        public void ClearInstruments()
        {
            _instruments.Clear();
            IsChanged = true;
        }

        public void AddEnsemble(string ensembleId, string name)
        {
            // Blank ids are ignored and an id already present is skipped. A blank name falls back
            // to the id: AddEnsemble("e1", " ") stores Name "e1". IsChanged is untouched when
            // nothing is added.
            if (!string.IsNullOrWhiteSpace(ensembleId) &&
                _ensembles.Count(i => i.Id == ensembleId) == 0)
            {
                _ensembles.Add(new EnsembleItem
                {
                    Id = ensembleId,
                    Name = !string.IsNullOrWhiteSpace(name) ? name : ensembleId
                });
                IsChanged = true;
            }
        }

        public void RemoveEnsemble(string ensembleId)
        {
            if (!string.IsNullOrWhiteSpace(ensembleId))
            {
                // Matches are copied to a list first, because removing from _ensembles while
                // enumerating a query over it would throw.
                var items = _ensembles.Where(i => i.Id == ensembleId).ToList();
                foreach (var item in items)
                {
                    _ensembles.Remove(item);
                }

                // |= keeps an earlier true; IsChanged only turns true here if at least one item
                // was removed.
                IsChanged |= items.Any();
            }
        }

        public void AddOrUpdateInstrument(int uic, string name, int count = 1)
        {
            // Updates the first instrument whose code matches, otherwise adds one. On update, a
            // blank name keeps the old name, but count is always overwritten. On add, a blank name
            // becomes the localized "defaultUIC" format string filled with uic. IsChanged is set
            // on both paths, even when the values did not change.
            var ins = _instruments.FirstOrDefault(i => i.Uic == uic);
            if (ins == null)
            {
                _instruments.Add(new InstrumentItem
                {
                    Uic = uic,
                    Name = !string.IsNullOrWhiteSpace(name) ? name : string.Format(AppResource.ResourceManager.GetString("defaultUIC"), uic),
                    Count = count
                });
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(name))
                {
                    ins.Name = name;
                }

                ins.Count = count;
            }

            IsChanged = true;
        }

        public void RemoveInstrument(int uic)
        {
            // Zero or negative codes do nothing, and IsChanged stays as it was.
            if (uic > 0)
            {
                var items = _instruments.Where(i => i.Uic == uic).ToList();
                foreach (var item in items)
                {
                    _instruments.Remove(item);
                }
                IsChanged |= items.Any();
            }
        }

    }

}
