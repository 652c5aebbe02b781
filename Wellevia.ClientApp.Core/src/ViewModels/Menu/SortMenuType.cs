/*
 * Kinds of sort menu; Music is 0, the value unset fields read as.
 */
namespace Wellevia.ClientApp.Core.ViewModels.Menu
{
    public enum SortMenuType
    {
        Music = 0,
        Playlists,
        Artists,
        Uploads,
        ContentStripAll
    }
}
