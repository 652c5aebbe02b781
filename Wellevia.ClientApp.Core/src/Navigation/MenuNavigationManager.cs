/*
 * Keeps process-wide menu state: the registered items, the selected one and a navigating flag
 * guarded by a lock. ChangeTab moves the selection, then runs MenuItemClickCommand outside the
 * lock, and ignores further changes until SetNavigationCompleted clears the flag.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Disposables;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Navigation
{
    public static class MenuNavigationManager
    {
        public static readonly IList<MenuItem> MenuItems = new List<MenuItem>();

        private static readonly IMvxNavigationService _navigationService;

        private static bool _isNavigating;

        private static object _syncRoot = new object();

        public static MenuItem SelectedItem { get; private set; }

        public static IMvxCommand<MenuItem> MenuItemClickCommand { get; set; }

        /// <summary>
        /// Selects the tab's menu item and runs the click command for it; a change asked for while
        /// the previous one is still navigating, or for a tab without an item, is dropped.
        /// </summary>
        public static void ChangeTab(TabType type)
        {
            MenuItem item;
            // The lookup, the flag test and the selection swap share one lock, so two concurrent
            // calls cannot both pass and select different tabs.
            lock (_syncRoot)
            {
                item = MenuItems.FirstOrDefault(i => i.Type == type);
                if (item == null || _isNavigating)
                {
                    return;
                }

                _isNavigating = true;
                if (SelectedItem != null)
                {
                    SelectedItem.IsSelected = false;
                }

                item.IsSelected = true;
                SelectedItem = item;
            }

            // If MenuItemClickCommand is null, the flag stays set and later changes are dropped
            // until SetNavigationCompleted runs.
            MenuItemClickCommand?.Execute(item);
        }

        public static void SetNavigationCompleted()
        {
            lock (_syncRoot)
            {
                _isNavigating = false;
            }
        }
    }
}
