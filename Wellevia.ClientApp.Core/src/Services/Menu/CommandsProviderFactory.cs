/*
 * Maps a context menu type to the provider that runs that menu's commands, and builds a new
 * provider on every call. Only the edition and instrument providers receive the extra parameter.
 * Several menu types share one provider, and any type not listed falls back to a not-supported
 * provider.
 */
using Wellevia.ClientApp.Core.ViewModels.Menu;
using ContextMenuProviderType = Wellevia.ClientApp.Core.ViewModels.Menu.ContextMenuType;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class CommandsProviderFactory : ICommandsProviderFactory
    {
        public CommandsProviderFactory()
        { }

        /// <summary>
        /// param reaches only EditionCommandsProvider and InstrumentCommandsProvider; every other
        /// branch ignores it.
        /// </summary>
        public ICommandsProvider CreateProvider(ContextMenuProviderType menuType, object param = null)
        {
            switch (menuType)
            {
                // Both playlist item variants, owned or not, get the same provider.
                case ContextMenuProviderType.PlaylistAsItem:
                case ContextMenuProviderType.PlaylistAsItemOwned:
                    return new PlaylistCommandsProvider();
                case ContextMenuProviderType.Edition:
                    return new EditionCommandsProvider(param);
                case ContextMenuProviderType.Annotation:
                    return new AnnotationCommandsProvider();
                case ContextMenuProviderType.Instrument:
                    return new InstrumentCommandsProvider(param);
                // Downloaded, cached and playlist menus use only the shared commands, and an entry
                // those commands do not handle makes ExecuteCommand return true.
                case ContextMenuProviderType.Downloaded:
                case ContextMenuProviderType.Cached:
                case ContextMenuProviderType.Playlist:
                    return new CommonCommandsProvider();
                case ContextMenuProviderType.CustomSearchTab:
                    return new CustomSearchTabContextCommandsProvider();
                case ContextMenuProviderType.Upload:
                    return new UploadCommandsProvider();
                case ContextMenuProviderType.PlaylistUploadItem:
                    return new PlaylistUploadItemCommandsProvider();
                case ContextMenuProviderType.UserProfileTab:
                    return new UserProfileTabCommandsProvider();
                // Any other value, including one not declared in the enum, gets a
                // NotSupportedCommandsProvider, so the method never returns null.
                default:
                    return new NotSupportedCommandsProvider();
            }
        }        
    }
}
