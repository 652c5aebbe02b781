using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models.Settings;

namespace Wellevia.ClientApp.Core.Services.UserProfile
{
    /// <summary>
    /// The user's settings records kept on this device.
    /// </summary>
    public interface IUserSettingsService
    {
        /// <summary>
        /// How fast the full-width score view scrolls; 1 is the normal speed.
        /// </summary>
        double FullWidthScoreScrollSpeedMultiplier { get; set; }

        /// <summary>
        /// The share of a page that the full-width score view treats as a meaningless section when
        /// it turns the page.
        /// </summary>
        double MeaninglessPageSectionRatio { get; set; }

        /// <summary>
        /// Loads the settings stored for the signed-in user, or writes the defaults when there are
        /// none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task GetSettings();

        /// <summary>
        /// The settings stored for the signed-in user, loaded as GetSettings loads them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<UserSettingsModel> GetSettingAsync();

        /// <summary>
        /// Removes the stored settings and writes the defaults back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Reset();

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
