using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Enumerations;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class ContextMenuProviderFactory : IContextMenuProviderFactory
    {
        /// <summary>
        /// One static default provider is shared by every factory instance.
        /// </summary>
        private static DefaultContextMenuProvider _defaultProvider = new DefaultContextMenuProvider();

        public ContextMenuProviderFactory()
        { }
    }  
}
