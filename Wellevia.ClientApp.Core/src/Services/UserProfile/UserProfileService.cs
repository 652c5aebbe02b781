/*
 * Stores favorite preset symbols and named search filters as user profile entries. Each model is
 * kept as JSON in the entry's Data and tagged with an entry type. Entries are keyed by Name, so a
 * save with an existing name updates that entry. Reads turn stored JSON back into models. Reset
 * blocks the caller until every entry is deleted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Models;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Services.UserProfile
{
    public class UserProfileService : IUserProfileService
    {
        #region Dependencies

        private IUserProfileDataStore _userProfileDataStore;

        public UserProfileService(IUserProfileDataStore userProfileDataStore)
        {
            _userProfileDataStore = userProfileDataStore;
        }

        #endregion

        #region IUserProfileService

        /// <inheritdoc />
        public void Reset()
        {
            // Blocks the calling thread until the store has deleted everything, since Reset is
            // synchronous.
            _userProfileDataStore.DeleteAllCompletely().GetAwaiter().GetResult();
        }

        public Task<bool> DeleteEntry(string entryId)
        {
            return _userProfileDataStore.Delete(entryId);
        }

        public async Task<IEnumerable<PresetSymbolModel>> GetFavoritePresetSymbols()
        {
            var allEntries = await _userProfileDataStore
                .GetAll(UserProfileEntryTypes.FavoritePresetSymbols);

            // Newest entries come first, and identical JSON strings count once. So ten saves of
            // two distinct symbols yield two models. At most nine models are returned.
            return allEntries
                //order descending and deduplicate the entries
                .OrderByDescending(_ => _.CreatedAt)
                .Select(_ => _.Data)
                .Distinct()
                //take the 9 most recent entries
                .Take(9)
                .Select(JsonConvert.DeserializeObject<PresetSymbolModel>)
                .ToList();
        }

        public async Task<PresetSymbolModel> GetFavoritePresetSymbol(string symbolId)
        {
            // Looks up one favorite by its Name, which holds the symbol id; a missing entry yields
            // null instead of a deserialising error.
            var result = await _userProfileDataStore.GetFirstItemAsync(e => e.EntryType == UserProfileEntryTypes.FavoritePresetSymbols && e.Name == symbolId);
            
            return result == null ? null : JsonConvert.DeserializeObject<PresetSymbolModel>(result.Data);
        }

        /// <summary>
        /// The symbol id names the entry, so saving a symbol again updates its entry.
        /// </summary>
        public Task<bool> SaveFavoritePresetSymbol(PresetSymbolModel symbolModel)
        {
            return _userProfileDataStore.SaveOrUpdate(new UserProfileEntry
            {
                EntryType = UserProfileEntryTypes.FavoritePresetSymbols,
                Name = symbolModel.Id,
                Data = JsonConvert.SerializeObject(symbolModel)
            });
        }

        public Task<bool> QueryFavoriteSymbols()
        {
            // Answers whether any favorite symbol entry exists, without loading the entries.
            return _userProfileDataStore.QueryExists(UserProfileEntryTypes.FavoritePresetSymbols);
        }

        public async Task<IList<SearchFilterModel>> GetFilters()
        {
            var cachedValues = await _userProfileDataStore.GetAll(UserProfileEntryTypes.SearchFilter);
            
            // Filters come oldest first, and each keeps its entry's id and creation time. A null
            // result from the store becomes an empty list.
            return cachedValues?
                       .OrderBy(_ => _.CreatedAt)
                       .Select(_ => new SearchFilterModel(_.Id, _.Name, _.CreatedAt, _.Data))
                       .ToList()
                   ?? new List<SearchFilterModel>();
        }

        /// <summary>
        /// The name the user gave names the entry, so saving under the same name replaces it.
        /// </summary>
        public Task<bool> SaveFilter(string name, SearchFilterData filter)
        {
            return _userProfileDataStore.SaveOrUpdate(new UserProfileEntry
            {
                EntryType = UserProfileEntryTypes.SearchFilter,
                Name = name,
                Data = JsonConvert.SerializeObject(filter)
            });
        }

        public Task<bool> QuerySavedFilters()
        {
            return _userProfileDataStore.QueryExists(UserProfileEntryTypes.SearchFilter);
        }

        #endregion
    }
}
