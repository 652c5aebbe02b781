/*
 * Display states that choose a layout, one set for the user profile screen and one for search.
 */
namespace Wellevia.ClientApp.Core.Utils
{
    public enum LayoutUserProfileState
    {
        Offline,

        Visitor,

        Regular,
    }

    public enum LayoutSearchState
    {
        Blank,

        Offline,

        Recent,

        NoResults,

        Results,
    }
}
