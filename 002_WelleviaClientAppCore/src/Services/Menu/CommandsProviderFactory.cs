using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class CommandsProviderFactory : ICommandsProviderFactory
    {
        public CommandsProviderFactory()
        { }

        /// <summary>
        /// param is only forwarded to the Edition and Instrument providers; for every other type it
        /// is ignored.
        /// </summary>
        public ICommandsProvider Create(ContextMenuProviderType menuType, object param = null)
        {
            switch (menuType)
            {
                case ContextMenuProviderType.PlaylistItem:
                    return new PlaylistCommandsProvider();
                case ContextMenuProviderType.Edition:
                    return new EditionCommandsProvider(param);
                case ContextMenuProviderType.Annotation:
                    return new AnnotationCommandsProvider();
                case ContextMenuProviderType.Instrument:
                    return new InstrumentCommandsProvider(param);
                // Downloaded, cached and playlist items share one provider, so a command added
                // here applies to all three.
                case ContextMenuProviderType.DownloadedItem:
                case ContextMenuProviderType.CachedItem:
                case ContextMenuProviderType.Playlist:
                    return new CommonCommandsProvider();
                case ContextMenuProviderType.CustomSearchTabItem:
                    return new CustomSearchTabContextCommandsProvider();
                case ContextMenuProviderType.OfflineManagerItem:
                    return new OfflineCommandsProvider();
                // Unlisted types get a provider instead of null, so callers never need a null
                // check.
                default:
                    return new NotSupportedCommandsProvider();
            }
        }        
    }
}
