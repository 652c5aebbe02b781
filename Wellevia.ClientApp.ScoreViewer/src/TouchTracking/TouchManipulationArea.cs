/*
 * Where a manipulation applies; All is the zero default.
 */
namespace Wellevia.ClientApp.ScoreViewer.TouchTracking
{
    public enum TouchManipulationArea
    {
        All,
        SelectedArea,
        SystemArea,
        PaletteArea
    }
}
