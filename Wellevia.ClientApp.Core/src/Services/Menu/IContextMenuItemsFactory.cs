/*
 * Builds the standard context menu entries: save or remove, add to playlist, and print.
 */
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public interface IContextMenuItemsFactory
    {
        ContextMenuItem SaveOrRemoveFromLibraryMenuItem(LinkModel link);
        ContextMenuItem AddToPlaylistMenuItem();
        /// <summary>
        /// Callers omitting isPrintable get the printable variant.
        /// </summary>
        ContextMenuItem PrintMenuItem(LinkModel link, bool isPrintable = true);
    }
}
