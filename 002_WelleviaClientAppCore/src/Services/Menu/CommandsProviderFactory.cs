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
        public ICommandsProvider CreateProvider(ContextMenuType menuType, object param = null)
        {
            switch (menuType)
            {
                case ContextMenuType.PlaylistAsItem:
                case ContextMenuType.PlaylistAsItemOwned:
                    return new PlaylistCommandsProvider();
                case ContextMenuType.Edition:
                    return new EditionCommandsProvider(param);
                case ContextMenuType.Annotation:
                    return new AnnotationCommandsProvider();
                case ContextMenuType.Instrument:
                    return new InstrumentCommandsProvider(param);
                // Downloaded, cached and playlist items share one provider, so a command added
                // here applies to all three.
                case ContextMenuType.Downloaded:
                case ContextMenuType.Cached:
                case ContextMenuType.Playlist:
                    return new CommonCommandsProvider();
                case ContextMenuType.CustomSearchTab:
                    return new CustomSearchTabContextCommandsProvider();
                case ContextMenuType.Upload:
                    return new UploadCommandsProvider();
                case ContextMenuType.PlaylistUploadItem:
                    return new PlaylistUploadItemCommandsProvider();
                case ContextMenuType.UserProfileTab:
                    return new UserProfileTabCommandsProvider();
                // Unlisted types get a provider instead of null, so callers never need a null
                // check.
                default:
                    return new NotSupportedCommandsProvider();
            }
        }        
    }
}
