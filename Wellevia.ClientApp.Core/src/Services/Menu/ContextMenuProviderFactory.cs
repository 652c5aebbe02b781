/*
 * Picks the item list for a context menu from the menu type and the item the menu is opened for.
 * Each listed type gets a new provider on every call. Editions get the item as given, while
 * instruments and playlists get it cast to LinkModel. Annotation and AnnotationForUploads share
 * one menu.
 */
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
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

        /// <summary>
        /// Menu types without entries of their own get the shared empty default menu.
        /// </summary>
        public IContextMenuProvider CreateProvider(ContextMenuType menuType, object item)
        {
            switch (menuType)
            {
                case ContextMenuType.Edition:
                    return new EditionContextMenuProvider(item);
                case ContextMenuType.Instrument:
                    // An item that is not a LinkModel reaches the provider as null, and the
                    // provider does not store it.
                    return new InstrumentContextMenuProvider(item as LinkModel);
                case ContextMenuType.Playlist:
                case ContextMenuType.PlaylistAsItem:
                case ContextMenuType.PlaylistAsItemOwned:
                    // When item is not a PlaylistContextMenuParamModel, both flags come from the
                    // type: Playlist gives (true, false), PlaylistAsItem (false, true) and
                    // PlaylistAsItemOwned (true, true). A LinkModel item is therefore both the
                    // link and the source of type-based flags.
                    return new PlaylistContextMenuProvider(item as LinkModel, item as PlaylistContextMenuParamModel
                        ?? new PlaylistContextMenuParamModel(menuType != ContextMenuType.PlaylistAsItem, menuType != ContextMenuType.Playlist));
                case ContextMenuType.PlaylistUploadItem:
                    return new PlaylistUploadItemContextMenuProvider();
                case ContextMenuType.Downloaded:
                    return new DownloadedItemContextMenuProvider();
                case ContextMenuType.Cached:
                    return new CachedItemContextMenuProvider();
                case ContextMenuType.Upload:
                    return new UploadContextMenuProvider();
                case ContextMenuType.Annotation:
                case ContextMenuType.AnnotationForUploads:
                    return new AnnotationContextMenuProvider();
                case ContextMenuType.CustomSearchTab:
                    return new CustomSearchTabContextMenuProvider();
                case ContextMenuType.UserProfileTab:
                    // Without a MyLibraryContextMenuParamModel, the profile tab falls back to the
                    // shared empty menu, as an unlisted type does.
                    return item is MyLibraryContextMenuParamModel paramModel
                        ? new UserProfileTabContextMenuProvider(paramModel)
                        : (IContextMenuProvider)_defaultProvider;
                default:
                    return _defaultProvider;
            }
        }
    }  
}
