using Wellevia.ClientApp.ScoreViewer.TouchTracking.Transforms;
using Wellevia.ClientApp.ScoreViewer.ViewModels;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The help overlay of the score page: the touch that opens it is not read as a tap of the score.
    /// </summary>
    public class OverlayStateAssistant
    {
        internal OverlayStateAssistant(Page page, OverlayOptionsViewModel options, TouchManipulationProcessor touchProcessor, StateSwitchAssistantTriggeredByType triggeredBy)
        {
            options.HelpVisibilityOption = true;
            touchProcessor.PreventShortTouchDetection = true;
        }
    }
}
