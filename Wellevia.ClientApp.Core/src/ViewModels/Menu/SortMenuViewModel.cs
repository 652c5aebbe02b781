/*
 * Builds a sort menu from the provider for the menu type and deselects the other sort entries when
 * one is chosen. Each SortMenuItem is linked back to this menu, so setting its IsSelected to true
 * sets SelectedItem here. A change of SelectedItem then sets IsSelected to false on every other
 * sort entry. Deselecting an entry leaves SelectedItem unchanged.
 */
using System.Linq;
using Wellevia.ClientApp.Core.Services.Menu;
using Wellevia.Platform.Contracts;
using Wellevia.ClientApp.Core.ViewModels.ArtistOrPublisherWorktitleSection;
using MvvmCross;

namespace Wellevia.ClientApp.Core.ViewModels.Menu
{
    public class SortMenuViewModel : BaseMenuViewModel
    {
        private SortMenuItem _selectedItem;

        public SortMenuViewModel(SortMenuType menuType)
        {
            var sortMenuProviderFactory = Mvx.Resolve<ISortMenuProviderFactory>();
            // If the provider or its items are null, the menu gets an empty list instead of null.
            var items = sortMenuProviderFactory.CreateProvider(menuType)?.Items ?? new System.Collections.Generic.List<ContextMenuItem>();

            // Each sort item reports its selection to this menu.
            items.OfType<SortMenuItem>().ToList().ForEach(x => x.SortMenu = this);
            MenuItems = items;
        }

        private void PrepareMenu()
        {

        }

        public SortMenuItem SelectedItem
        {
            get => _selectedItem;
            set =>
                Set()
                    .When(() => _selectedItem != value)
                    .Then(() =>
                    {
                        _selectedItem = value;
                        Update();
                    });
        }

        private void Update()
        {
            // Setting false on the other entries does not call back into SelectedItem, so this
            // loop does not recurse.
            MenuItems?.Where(x => x is SortMenuItem item && item != SelectedItem).ToList()
                .ForEach(x =>
                {
                    x.IsSelected = false;
                });
        }
        
        private void SubscribeSortItem(ContextMenuItem x)
        {
            x.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ContextMenuItem.CompletionSource))
                {
                    var key = $"{nameof(ContextMenuItem.CompletionSource)}_{x.Title}";
                    Set(key, x.CompletionSource, false);
                }
            };
        }
    }
}
