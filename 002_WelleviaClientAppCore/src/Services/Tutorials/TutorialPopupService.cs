using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Wellevia.Platform.Contracts;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Services.Tutorials {
    public class TutorialPopupService : ITutorialPopupService {
        private readonly ITutorialService _tutorialService;
        private readonly IDialogService _dialogService;
        private readonly IMvxLog _log;

        public TutorialPopupService(ITutorialService tutorialService, IDialogService dialogService) {
            _tutorialService = tutorialService;
            _dialogService = dialogService;
        }

        /// <inheritdoc cref="ITutorialPopupService.GetAvailableTutorialModelAsync" />
        public async Task<TutorialAreaModel> GetAvailableTutorialModelAsync(TutorialArea toturialArea) {
            return await _tutorialService.GetAvailableTutorialAreaAsync(toturialArea);
        }

        /// <inheritdoc cref="ITutorialPopupService.ShowTutorialModal" />
        public async Task ShowTutorialModal(TutorialArea currentTutorial, CancellationToken cancellationToken){
            var availableTutorial = await GetAvailableTutorialModelAsync(currentTutorial);
            // No dialog is shown when nothing is available or the area has no items left.
            if (availableTutorial== null || !availableTutorial.Items.Any())
                return;

            // A new view model is built for each call from the area model returned by the tutorial
            // service.
            TutorialViewModel tutorialViewModel = new TutorialViewModel(availableTutorial);

            await _dialogService.ShowModalTutorialAsync(tutorialViewModel, cancellationToken);
        }
    }
}
