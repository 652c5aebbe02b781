using Wellevia.ClientApp.Core.ViewModels.Music;
using Wellevia.ClientApp.Core.ViewModels.Settings;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.FirebaseAnalyticsBindings;
using Wellevia.ClientApp.Core.Resources.Fonts;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public partial class AnnotationContextMenuProvider : IContextMenuProvider
    {
        private static List<ContextMenuItem> _items;

        /// <summary>
        /// CreateMenu runs on every read of Items, so each caller may get a freshly built list.
        /// </summary>
        public List<ContextMenuItem> Items => CreateMenu();
    }    
}
