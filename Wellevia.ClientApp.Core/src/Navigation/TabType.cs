/*
 * Navigation tabs 0 to 2, with NotAssigned fixed at 100.
 */
namespace Wellevia.ClientApp.Core.Navigation
{
    public enum TabType
    {
        Discovery,
        User,
        Search,
        NotAssigned = 100
    }
}
