/*
 * Enumerates the kinds of entries a context menu can hold. No values are given explicitly, so
 * Default is 0 and the others count up in declaration order. Reordering the members therefore
 * changes the number behind every member that moves.
 */
namespace Wellevia.ClientApp.Core.ViewModels.Menu
{
    public enum ContextMenuItemType
    {
        Default,
        SaveToLibrary,
        AddToPlaylist,
        GoToArtist,
        PrintAllParts,
        Share,
        UploadFileEdit,
        UploadFileDelete,
        PlaylistDelete,
        DownloadedItemDelete,
        CachedItemSave,
        DeleteLayer,
        StoreItemOffline,
        Print,
        SaveNewFilterPreset,
        ViewFilterPresetList,
        EditProfile,
        Personalize,
        Settings,
        Support,
        Logout,
        RemoveFromLibrary,
        Account,
        UploadMore,
        Divider,
        ShowLess
    }
}
