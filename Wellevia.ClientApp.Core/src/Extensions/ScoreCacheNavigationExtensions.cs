using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using Plugin.Settings;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Extensions
{
    /// <summary>
    /// What the navigation keeps about opened scores: the preview items of editions, when the
    /// session started and when offline music last stopped being accessible.
    /// </summary>
    public static class ScoreCacheNavigationExtensions
    {
        private const string LastKdaNotAccessibleKey = "LastKdaNotAccessibleTimestamp";

        private static readonly ConcurrentDictionary<string, KdaStoreItem> EditionItems = new ConcurrentDictionary<string, KdaStoreItem>();

        public static Task<DateTime?> GetLastKdaNotAccessibleTimestamp(this IMvxNavigationService navigationService)
        {
            var value = CrossSettings.Current.GetValueOrDefault(LastKdaNotAccessibleKey, string.Empty);
            return Task.FromResult(DateTime.TryParse(value, null, System.Globalization.DateTimeStyles.RoundtripKind, out var timestamp) ? timestamp : (DateTime?)null);
        }

        /// <summary>
        /// The device time saved when the user's session started; null before the first one.
        /// </summary>
        public static Task<DateTime?> GetLastSessionStartStamp(this IMvxNavigationService navigationService)
        {
            var savedTime = Mvx.IoCProvider.Resolve<IUserProfileManager>().Profile?.DeviceSavedUtcTime;
            return Task.FromResult(savedTime == null || savedTime == default(DateTime) ? null : savedTime);
        }

        public static Task<KdaCacheResult> GetKdaCacheForEdition(this IMvxNavigationService navigationService, object editionId, int version)
        {
            var hasCache = EditionItems.TryGetValue($"{editionId}/{version}", out var item);
            return Task.FromResult(new KdaCacheResult(hasCache, item));
        }

        public static Task SaveKdaCacheForEdition(this IMvxNavigationService navigationService, object editionId, int version, KdaStoreItem item)
        {
            EditionItems[$"{editionId}/{version}"] = item;
            return Task.CompletedTask;
        }
    }
}
