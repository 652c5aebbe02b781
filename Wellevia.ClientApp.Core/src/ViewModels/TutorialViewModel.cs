/*
 * Drives the tutorial popup for one area. Initialize parses the area key and builds the ordered
 * tutorial rows. If the service reports an unviewed tutorial for the area, it preselects the first
 * row not yet viewed. Row clicks come back through SelectTutorialItem, which moves the selection,
 * publishes the row's URL and tells the service the tutorial was viewed. The area parsed in
 * Initialize is used by every later service call, so Initialize must run before any row is
 * clicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Services.Tutorials;
using Wellevia.Platform.Contracts;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class TutorialViewModel : BasePopupViewModel
    {
        public int RowToScroll;

        private readonly ITutorialService _tutorialService;

        private string _currentUrl;

        private bool _alreadyViewedAll;

        private TutorialArea _currentTutorialArea;

        public TutorialViewModel(ITutorialService tutorialService) => _tutorialService = tutorialService;

        public MvxObservableCollection<TutorialItemViewModel> Tutorials { get; private set; }

        public string CurrentUrl
        { get => _currentUrl; set => SetProperty(ref _currentUrl, value); }

        public void Initialize(TutorialAreaModel tutorialAreaModel, CancellationToken cancellationToken)
        {
            // The parse ignores case. If it fails, the field holds the enum's default value, and
            // the service is then queried for that area.
            Enum.TryParse(tutorialAreaModel.AreaKey, true, out _currentTutorialArea);
            // A null tutorial list becomes empty, so the later steps run on no rows.
            var availableTutorials = tutorialAreaModel.Tutorials?.ToList() ?? new List<TutorialModel>();

            var showAreaTutorial = _tutorialService.IsAvailableUnviewedTutorialForArea(availableTutorials, _currentTutorialArea);

            SetupTutorials(availableTutorials.ToList());

            if (showAreaTutorial)
            {
                // A row's IsViewed comes from SetupTutorials: it is true when the service's list
                // for the area holds the row's Id.
                var filter = Tutorials
                    .FirstOrDefault(t => t.IsViewed == false);

                if (filter != null)
                {
                    filter.IsSelected = true;
                    return;
                }

                // The service reported an unviewed tutorial, but every row counts as viewed.
                // Nothing is preselected, and the flag records this case.
                _alreadyViewedAll = true;
                return;
            }

            // When the service reports nothing unviewed, the rows are built from the same list
            // with no row selected.
            SetupTutorials(availableTutorials);
        }

        private void SelectTutorialItem(TutorialItemViewModel tutorialItem)
        {
            // Clearing the previous selection first keeps at most one row selected.
            var currentItem = Tutorials.FirstOrDefault(t => t.IsSelected);

            if (currentItem != null)
                currentItem.IsSelected = false;

            currentItem = tutorialItem;
            currentItem.IsSelected = true;
            CurrentUrl = currentItem.Url;
            _currentUrl = currentItem.Url;
            _tutorialService.SetViewed(currentItem.Model, _currentTutorialArea);
        }

        private void SetupTutorials(List<TutorialModel> availableTutorials)
        {
            // Example: the service returns Id "a" for this area, and the rows are "a" and "b". Row
            // "a" is built as viewed and row "b" as not viewed.
            var currentPackageTutorials = _tutorialService.GetAvailableTutorialForArea(_currentTutorialArea);

            Tutorials = new MvxObservableCollection<TutorialItemViewModel>(
                availableTutorials
                    .OrderBy(currenItem => currenItem.DisplayOrder)
                    .Select(currenItem =>
                        new TutorialItemViewModel(
                            currentPackageTutorials.LastOrDefault(c =>
                                c.Id == currenItem.Id) != null,
                            currenItem,
                            (tutorial) => SelectTutorialItem(tutorial),
                            () => Tutorials.FirstOrDefault(t => t.IsSelected) ?? Tutorials.FirstOrDefault()
                        )).ToList());
        }
    }
}
