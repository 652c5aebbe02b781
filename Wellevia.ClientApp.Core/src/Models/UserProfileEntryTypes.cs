/*
 * Keys for user profile entries. Because of nameof, each constant's value equals its own name; for
 * example, RecentSearch is "RecentSearch".
 */
namespace Wellevia.ClientApp.Core.Models
{
    public static class UserProfileEntryTypes
    {
        public const string FavoritePresetSymbols = nameof(FavoritePresetSymbols);
        public const string RecentSearch = nameof(RecentSearch);
        public const string SearchFilter = nameof(SearchFilter);
        public const string UserSettings = nameof(UserSettings);
    }
}
