using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Services.UserProfile
{
    /// <summary>
    /// Reads recent preset symbols and search-filter history from the user profile store; every
    /// read goes straight to the store, nothing is cached here.
    /// </summary>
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
            _userProfileDataStore.EraseAll();
        }

        public async Task<IEnumerable<PresetSymbolModel>> GetPresetSymbolsAsync()
        {
            var allEntries = await _userProfileDataStore
                .GetEntriesByKeyAsync(UserProfileModel.PresetSymbols);

            // Sorting newest first before Distinct keeps each symbol at the position of its latest
            // use, so a repeated symbol moves up instead of taking two slots; at most 9 come back.
            return allEntries
                //order descending and deduplicate the entries
                .OrderByDescending(_ => _.DateCreated)
                .Select(_ => _.Value)
                .Distinct()
                //take the 9 most recent entries
                .Take(9);
        }

        public async Task<PresetSymbolModel> GetPresetSymbolAsync(string symbolId)
        {
            var result = await _userProfileDataStore.GetEntryByNameAsync(UserProfileModel.PresetSymbols, symbolId);
            
            // A missing entry yields null rather than throwing.
            return result?.Value;
        }

        public async Task<IList<SearchFilterModel>> GetSearchFilterHistory()
        {
            var cachedValues = await _userProfileDataStore.GetEntriesByKeyAsync(UserProfileModel.SearchFilter);
            
            // Oldest first, so the newest filter ends the list; a null result from the store
            // becomes an empty list.
            return cachedValues?
                       .OrderBy(_ => _.DateCreated)
                       .Select(_ => _.Value)
                       .ToList()
                   ?? new List<SearchFilterModel>();
        }

        #endregion
    }
}
