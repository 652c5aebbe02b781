/*
 * Navigator tab kinds; Parts is 0 and so the default, with None last.
 */
namespace Wellevia.ClientApp.Core.ViewModels
{
    public enum NavigatorTabType
    {
        Parts,
        Playlists,
        None
    }
}
