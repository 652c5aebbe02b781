using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services.UserProfile
{
    /// <summary>
    /// The user's settings records kept on this device.
    /// </summary>
    public interface IUserSettingsService
    {
        /// <summary>
        /// The distinct values of one column among the records that match the condition.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<IList<T>> GetDistinctAsync<T>(string column, string condition);

        /// <summary>
        /// Deletes the records that match the condition.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task RemoveAsync(string condition);
    }
}
