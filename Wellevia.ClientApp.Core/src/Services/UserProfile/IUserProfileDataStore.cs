using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;

namespace Wellevia.ClientApp.Core.Services.UserProfile
{
    /// <summary>
    /// Storage for user-profile entries, keyed by entry id and grouped by entry type.
    /// </summary>
    public interface IUserProfileDataStore : IDataStore<UserProfileEntry>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> Delete(string entryId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<IList<UserProfileEntry>> GetAll(string entryType);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<UserProfileEntry> GetItemAsync(string entryId);

        /// <summary>
        /// Inserts the entry or replaces an existing one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> SaveOrUpdate(UserProfileEntry entry);

        /// <summary>
        /// Reports whether entries of the given type exist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> QueryExists(string entryType);

        /// <summary>
        /// The distinct values of one column among the entries that match the SQL condition.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<IList<T>> QueryDistinct<T>(string column, string condition);

        /// <summary>
        /// Deletes the entries that match the SQL condition and returns how many went.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<int> DeleteWhere(string condition);
    }
}
