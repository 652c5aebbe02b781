/*
 * Lasso reset and tooltip calls; releaseFocus defaults to false.
 */
namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
    public interface IToolManager
    {
        void ResetLasso(bool releaseFocus = false);
        void PositionLassoTooltip();
        void ShowLassoTooltip();        
    }
}
