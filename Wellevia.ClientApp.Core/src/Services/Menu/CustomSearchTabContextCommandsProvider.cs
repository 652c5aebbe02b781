using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    /// <summary>
    /// This type is returned by CommandsProviderFactory for the CustomSearchTabItem type.
    /// </summary>
    public class CustomSearchTabContextCommandsProvider : ICommandsProvider
    {
        /// <summary>
        /// Saving the current search filter as a preset and listing the saved presets are the
        /// search tab's choices; false means the choice ran, true that it was not one of them.
        /// </summary>
        public async Task<bool> Execute(ContextMenuItemType item, LinkModel id)
        {
            var navigationService = Mvx.Resolve<IMvxNavigationService>();
            switch (item)
            {
                case ContextMenuItemType.SaveNewFilterPreset:
                    await navigationService.Navigate<NewFilterViewModel>();
                    return false;
                case ContextMenuItemType.ViewFilterPresetList:
                    await navigationService.Navigate<SavedFiltersViewModel>();
                    return false;
                default:
                    return true;
            }
        }

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, ItemContext item) => Execute(menuType, item?.Link);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, object item) => Execute(menuType, item as LinkModel);
    }   
}
