/*
 * Marks one preset symbol as a favourite or not through the symbol service, and mirrors the
 * outcome in an optional settings object's list of favourite ids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols
{
    public static class PresetToolWindowSettingsExtensions
    {
        /// <summary>
        /// Adds the symbol to the user's favourites or removes it; the result is whether it is a
        /// favourite afterwards.
        /// </summary>
        public static async Task<bool> SetFavoriteSymbol(this PresetToolWindowSettings settings, PresetToolWindowSettings symbol, bool isFavorite)
        {
            var service = Mvx.IoCProvider.Resolve<IPresetSymbolService>();
            // The symbol is named by PresetSymbolId, or by Id when that is null.
            var done = isFavorite
                ? await service.AddToFavourite(new PresetSymbolModel { Id = symbol.PresetSymbolId ?? symbol.Id, SvgPath = symbol.SvgPath, IsFeatured = symbol.IsFeatured })
                : await service.RemoveFromFavourite(symbol.PresetSymbolId ?? symbol.Id);
            // A failed call is taken as leaving the opposite state: asking to add and getting
            // false yields false.
            var result = done ? isFavorite : !isFavorite;
            if (settings != null)
            {
                settings.FavoritePresetSymbols ??= new List<string>();
                // Removing first means a repeated add leaves one entry and a favourite id ends up
                // last; with null settings, only the service call happens.
                settings.FavoritePresetSymbols.Remove(symbol.PresetSymbolId ?? symbol.Id);
                if (result)
                    settings.FavoritePresetSymbols.Add(symbol.PresetSymbolId ?? symbol.Id);
            }
            return result;
        }
    }
}
