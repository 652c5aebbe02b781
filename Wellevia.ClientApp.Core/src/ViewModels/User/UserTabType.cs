/*
 * User tab kinds; Undefined is -1, so Activity is 0 and is the default.
 */
namespace Wellevia.ClientApp.Core.ViewModels.User
{
    public enum UserTabType
    {
        Undefined = -1,
        Activity,
        Library,
        Uploads,
        Annotations,
        Offline,
        Playlist,
        Artists
    }
}
