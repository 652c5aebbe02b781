/*
 * Tab a library music provider is chosen for; Activity is zero and the default.
 */
namespace Wellevia.ClientApp.Core.Services.Library
{
    public enum TabCategory
    {
        Activity,
        Library
    }
}
