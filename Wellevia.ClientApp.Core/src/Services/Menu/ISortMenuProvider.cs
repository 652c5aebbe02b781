using System.Collections.Generic;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public interface ISortMenuProvider
    {
        /// <summary>
        /// Sort choices for one kind of list, in display order.
        /// </summary>
        List<ContextMenuItem> Items { get; }
    }
}
