/*
 * Per-user profile data of two kinds, favourite preset symbols and saved search filters. Each kind
 * has getters, a save that reports success as a bool, and a Query method that answers with a bool.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Wellevia.ClientApp.Core.Models;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Services.UserProfile
{
    public interface IUserProfileService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Reset();

        /// <summary>
        /// Takes an entry id rather than a model; the bool reports the outcome.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> DeleteEntry(string entryId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<IEnumerable<PresetSymbolModel>> GetFavoritePresetSymbols();

        /// <summary>
        /// Looks up one favourite symbol by its id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<PresetSymbolModel> GetFavoritePresetSymbol(string symbolId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> SaveFavoritePresetSymbol(PresetSymbolModel symbolModel);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> QueryFavoriteSymbols();

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<IList<SearchFilterModel>> GetFilters();

        /// <summary>
        /// A filter is saved under a name given apart from its data, while GetFilters returns
        /// SearchFilterModel items.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> SaveFilter(string name, SearchFilterData filter);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> QuerySavedFilters();
    }
}
