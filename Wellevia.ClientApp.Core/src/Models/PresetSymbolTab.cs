/*
 * Tabs of the preset symbol picker: common, all, favorites and uploads.
 */
namespace Wellevia.ClientApp.Core.Models
{
    public enum PresetSymbolTab
    {
        Common,
        All,
        Favorites,
        Uploads
    }
}
