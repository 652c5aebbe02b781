using System.Threading.Tasks;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.ScorePlayer.Mac.Helpers
{
    /// <summary>
    /// The app's menu made from a menu view model.
    /// </summary>
    public static class MenuExtensions
    {
        /// <summary>
        /// One menu item a shown entry, in order; choosing one runs the entry's command.
        /// </summary>
        public static Task<NSMenu> CreateMacMenu(this BaseMenuViewModel menu)
        {
            var macMenu = new NSMenu(menu.Title ?? string.Empty);
            foreach (var entry in menu.MenuItems ?? new System.Collections.Generic.List<ContextMenuItem>())
            {
                var item = new NSMenuItem(entry.Title, (sender, e) => entry.OkCommand?.Execute(null)) { Enabled = entry.Enabled };
                macMenu.AddItem(item);
            }
            return Task.FromResult(macMenu);
        }
    }
}
