using System;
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
        /// <summary>
        /// The data store factory opens the user's database and hands the connection to Init.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserProfileDataStore()
        {
        }

        /// <summary>
        /// Sets a value or creates a new one if doesn't exists
        /// </summary>
        /// <param name="entry">Value to be stored</param>
        public async Task<bool> SaveOrUpdate(UserProfileEntry entry)
        {
            // Lookup is by Name and EntryType. A null EntryType finds nothing stored under the
            // default type, so such an entry is inserted as a new row rather than updating one.
            // An entry read from the store (such as the settings entry, the last of its kind) updates its own row.
            var existing = (entry.Id == null ? null : await GetItemAsync(entry.Id))
                ?? await GetFirstItemAsync(e => e.Name == entry.Name && e.EntryType == entry.EntryType);
            if (existing == null)
            {
                // Entries without a type are stored as UserProfileEntry, so
                // GetAll(nameof(UserProfileEntry)) returns them.
                entry.EntryType = entry.EntryType ?? nameof(UserProfileEntry);
                entry.Id = entry.Id ?? Guid.NewGuid().ToString();
                var insertResult = await AddItemAsync(entry);

                // Reports success only when SQLite affected at least one row.
                return insertResult > 0;
            }

            existing.Data = entry.Data;
            // A changed entry is pushed with the next sync.
            existing.IsSynced = false;
            var updateResult = await UpdateItemAsync(existing);

            return updateResult > 0;
        }

        /// <summary>
        /// Gets all entry by type
        /// </summary>
        public async Task<IList<UserProfileEntry>> GetAll(string entryType)
        {
            var all = await GetItemsAsync();
            // Loads every stored entry, then filters in memory; a null entryType matches only
            // entries whose EntryType is null.
            return all.Where(e => e.EntryType == entryType).ToList();
        }

        public async Task<bool> Delete(string entryId)
        {
            var entry = await GetItemAsync(entryId);
            return entry != null && await DeleteItemAsync(entry) > 0;
        }

        public Task<bool> QueryExists(string entryType)
        {
            return Exists(e => e.EntryType == entryType);
        }

        /// <summary>
        /// The condition is SQL written by the caller and runs as it is.
        /// </summary>
        public Task<IList<T>> QueryDistinct<T>(string column, string condition)
        {
            var sql = $"SELECT DISTINCT \"{column}\" FROM \"{Table.Table.TableName}\" WHERE {condition}";
            return Task.FromResult<IList<T>>(Table.Connection.QueryScalars<T>(sql));
        }

        public Task<int> DeleteWhere(string condition)
        {
            var sql = $"DELETE FROM \"{Table.Table.TableName}\" WHERE {condition}";
            return Task.FromResult(Table.Connection.Execute(sql));
        }
    }
}
