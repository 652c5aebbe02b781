/*
 * Manipulation allowance: none, scale only, or scale with rotation.
 */
namespace Wellevia.ClientApp.ScoreViewer.TouchTracking
{
    public enum TouchManipulationMode
    {
        None,
        ScaleOnly,
        ScaleRotate
    }
}
