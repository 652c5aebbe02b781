using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services.Tutorials;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// The score viewer's help: the app's help pages, and the score viewer's tutorials.
    /// </summary>
    public class ScoreViewerHelpPopupViewModel : HelpPopupViewModel
    {
        public ScoreViewerHelpPopupViewModel(ITutorialPopupService tutorialPopupService)
            : base(tutorialPopupService, TutorialArea.ScoreView, AppLinks.Prod.AppHelp)
        {
        }
    }
}
