using System.Collections.Generic;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.FilterSort;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public partial class SortArtistsMenuProvider : ISortMenuProvider, IContextMenuProvider
    {
        /// <summary>
        /// GetMenu runs on every read of Items.
        /// </summary>
        public List<ContextMenuItem> Items => GetMenu();
    } 
}
