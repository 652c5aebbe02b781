/*
 * Search filter that keeps read-only ensemble and instrument selections. Ensembles are added by
 * string id with a display name and removed by id. Instruments are keyed by an integer uic and
 * carry a count, so AddOrUpdateInstrument can change an entry that already exists. Clear empties
 * both selections, while the two narrower clears empty one each; HasAnyItems and IsChanged report
 * the filter's state.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Models
{
    public interface ISearchFilter
    {
        IReadOnlyCollection<EnsembleItem> Ensembles { [MethodImpl(MethodImplOptions.NoInlining)]get;}
        IReadOnlyCollection<InstrumentItem> Instruments { [MethodImpl(MethodImplOptions.NoInlining)]get;}
        bool HasAnyItems { [MethodImpl(MethodImplOptions.NoInlining)]get; }
        bool IsChanged { [MethodImpl(MethodImplOptions.NoInlining)]get; }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Clear();
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ClearEnsembles();
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ClearInstruments();
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddEnsemble(string ensembleId, string name);
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RemoveEnsemble(string ensembleId);
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddOrUpdateInstrument(int uic, string name, int count = 1);
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RemoveInstrument(int uic);
    }
}
