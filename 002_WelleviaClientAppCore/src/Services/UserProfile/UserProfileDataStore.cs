using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Services;

namespace Wellevia.ClientApp.Core.Services.UserProfile
{
    public class UserProfileDataStore : SqliteDataStore<UserProfileEntry>, IUserProfileDataStore
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserProfileDataStore()
            : base("entity_userprofile.db3", CreateConnectionFlags.ReadWrite | CreateConnectionFlags.Create | CreateConnectionFlags.NoMutex)
        {
        }

        /// <summary>
        /// Sets a value or creates a new one if doesn't exists
        /// </summary>
        /// <param name="entry">Value to be stored</param>
        public async Task<bool> AddOrUpdateAsync(UserProfileEntry entry)
        {
            // Lookup is by Name and EntityType. A null EntityType finds nothing stored under the
            // default type, so such an entry is inserted as a new row rather than updating one.
            var existing = await GetAsync(entry.Name, entry.EntityType);
            if (existing == null)
            {
                // Entries without a type are stored as UserProfileEntry, so
                // GetAllEntriesAsync(nameof(UserProfileEntry)) returns them.
                entry.EntityType = entry.EntityType ?? nameof(UserProfileEntry);
                var insertResult = await InsertAsync(entry);

                // Reports success only when SQLite affected at least one row.
                return insertResult > 0;
            }

            existing.UpdateWith(entry);
            var updateResult = await UpdateAsync(existing);

            return updateResult > 0;
        }

        /// <summary>
        /// Gets all entry by type
        /// </summary>
        public async Task<IList<UserProfileEntry>> GetAllEntriesAsync(string entryType)
        {
            var all = await GetStoredValuesAsync();
            // Loads every stored entry, then filters in memory; a null entryType matches only
            // entries whose EntityType is null.
            return all.Where(e => e.EntityType == entryType).ToList();
        }
    }
}
