/*
 * Search modes: Title, which is 0 and the default, or FreeText.
 */
namespace Wellevia.ClientApp.Core.ViewModels
{
    public enum SearchOption
    {
        Title,
        FreeText
    }
}
