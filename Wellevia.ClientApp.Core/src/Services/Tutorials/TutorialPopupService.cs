/*
 * Shows a tutorial popup for one area, but only when the tutorial service returns that area with
 * at least one tutorial left to show. The area comes from the tutorial service, which caches it
 * per area. A new TutorialViewModel is built for each popup and initialised with the area model
 * and the caller's cancellation token before the dialog service shows it.
 */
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

        /// <inheritdoc cref="ITutorialPopupService.GetTutorialAreaAync" />
        public async Task<TutorialAreaModel> GetTutorialAreaAync(TutorialArea toturialArea) {
            return await _tutorialService.GetTutorialsByAreaAsync(toturialArea);
        }

        /// <inheritdoc cref="ITutorialPopupService.ShowTutorialPopupAsync" />
        public async Task ShowTutorialPopupAsync(TutorialArea currentTutorial, CancellationToken cancellationToken = default(CancellationToken)){
            var availableTutorial = await GetTutorialAreaAync(currentTutorial);
            // A null area or an empty tutorial list means there is nothing unviewed to show, so no
            // popup opens.
            if (availableTutorial== null || !availableTutorial.Tutorials.Any())
                return;

            TutorialViewModel tutorialViewModel = new TutorialViewModel(_tutorialService);
            // Initialize must run before ShowPopup so the popup opens with the area's tutorials
            // already in place.
            tutorialViewModel.Initialize(availableTutorial, cancellationToken);

            await _dialogService.ShowPopup(tutorialViewModel);
        }
    }
}
