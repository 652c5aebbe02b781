/*
 * Enumerates the kinds of context menu. None is explicitly 0, so a default-initialised value reads
 * as None, and the later members follow as 1, 2 and so on.
 */
namespace Wellevia.ClientApp.Core.ViewModels.Menu
{
    public enum ContextMenuType
    {
        None = 0,
        Default,
        Edition,
        Instrument,
        Playlist,
        PlaylistAsItemOwned,
        PlaylistAsItem,
        PlaylistUploadItem,
        Downloaded,
        Cached,
        Upload,
        Annotation,
        AnnotationForUploads,
        CustomSearchTab,
        UserProfileTab
    }

}
