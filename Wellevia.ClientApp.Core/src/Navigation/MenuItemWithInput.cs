/*
 * A MenuItem subtype that adds no members of its own.
 */
namespace Wellevia.ClientApp.Core.Navigation
{
    public class MenuItemWithInput : MenuItem
    {
    }
}
