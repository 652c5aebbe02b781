using Wellevia.ClientApp.ScoreViewer.TouchTracking.Transforms;
using Wellevia.ClientApp.ScoreViewer.ViewModels;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The help overlay of the score page: while it is shown, short touches of the score are not
    /// read as taps.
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
