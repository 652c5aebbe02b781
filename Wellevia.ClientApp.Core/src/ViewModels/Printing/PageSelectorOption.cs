/*
 * Two modes for a print page selector: Pages, which is 0 and the default, or Layers.
 */
namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    public enum PageSelectorOption
    {
        Pages,
        Layers
    }
}
