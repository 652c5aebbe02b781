/*
 * UI areas, from the library to the score viewer panels, that a setting targets.
 */
namespace Wellevia.ClientApp.Core.Models.Settings
{
    public enum UISettingType
    {
        Library,
        Playlist,
        Uploads,
        Offline,
        ScoreViewerNavigator,
        ScoreViewerStoreOffline
    }
}
