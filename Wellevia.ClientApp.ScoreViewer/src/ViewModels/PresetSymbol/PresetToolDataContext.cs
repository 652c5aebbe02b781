/*
 * Loads the preset tool's settings and fills in the user's favourite symbol ids from the symbol
 * service, and saves settings back; both services are resolved from the IoC container on each
 * call.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbol
{
    /// <summary>
    /// The preset tool's stored settings, with the ids of the user's favourite symbols.
    /// </summary>
    public static class PresetToolDataContext
    {
        public static async Task<PresetToolWindowSettings> GetSettingsAsync()
        {
            var settings = await Mvx.IoCProvider.Resolve<IPresetSymbolsSettingsService>().LoadPresetToolSettings();
            var favorites = await Mvx.IoCProvider.Resolve<IPresetSymbolService>().GetFavoriteSymbols();
            // The stored favourites list is replaced by the service's current ids; a null result
            // from the service leaves it null.
            settings.FavoritePresetSymbols = favorites?.Select(symbol => symbol.Id).ToList();
            return settings;
        }

        public static Task<int> UpdateSettingsPresetSymbolAsync(PresetToolWindowSettings settings)
        {
            return Mvx.IoCProvider.Resolve<IPresetSymbolsSettingsService>().SavePresetToolSettings(settings);
        }
    }
}
