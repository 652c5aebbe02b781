using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using Wellevia.ClientApp.Core.Services;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbol
{
    /// <summary>
    /// The preset symbols known on this device: the common set kept in the local store.
    /// </summary>
    public static class PresetSymbolCollection
    {
        public static IEnumerable<PresetSymbolModel> GetAll()
        {
            var stored = Mvx.IoCProvider.Resolve<IPresetSymbolService>().GetCachedCommonPresetSymbols().GetAwaiter().GetResult();
            return stored.Select(item => new PresetSymbolModel
            {
                Id = item.Id,
                Title = item.Title,
                Description = item.Description,
                IsFeatured = item.IsFeatured,
                SvgPath = item.SvgPath,
                PresetSymbolCategoryRef = item.PresetSymbolCategoryRef,
                FeaturedDisplayOrder = item.FeaturedDisplayOrder,
                CategoryDisplayOrder = item.CategoryDisplayOrder
            }).ToList();
        }

        /// <summary>
        /// The symbol with the id, from the common set or the user's favourites, or null when none is known.
        /// </summary>
        public static PresetSymbolModel Get(string id) => GetAll().FirstOrDefault(symbol => symbol.Id == id)
            ?? System.Threading.Tasks.Task.Run(() => Mvx.IoCProvider.Resolve<IPresetSymbolService>().GetFavoriteSymbols()).GetAwaiter().GetResult()?.FirstOrDefault(symbol => symbol.Id == id);
    }
}
