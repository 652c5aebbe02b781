/*
 * Help popup view model that holds a help URL, sets its title to the localized Help text and wires
 * two commands. One shows the video tutorials of the given tutorial area; the other completes the
 * popup's completion source with false. The constructor is protected, so only a derived class
 * creates it and supplies the area and URL.
 */
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Services.Tutorials;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class HelpPopupViewModel : BasePopupViewModel
    {
        private readonly ITutorialPopupService _tutorialPopupService;
        /// <summary>
        /// The tutorials command reads this area each time it runs.
        /// </summary>
        private readonly TutorialArea _tutorialArea;

        private bool _isTutorialVisible = false;

        protected HelpPopupViewModel(ITutorialPopupService tutorialPopupService, TutorialArea tutorialArea, string helpUrl)
        {
            _tutorialPopupService = tutorialPopupService;
            _tutorialArea = tutorialArea;
            Url = helpUrl;
            Title = Resources.AppResource.Help;
            // The tutorials button opens the area's video tutorials.
            OpenTutorialsCommand = new MvxAsyncCommand(() => _tutorialPopupService.ShowTutorialPopupAsync(_tutorialArea));
            // The close button ends the popup's task, which takes it off the window.
            CancelCommand = new MvxCommand(() => CompletionSource?.TrySetResult(false));
        }

        public IMvxCommand OpenTutorialsCommand { get; }

        public string Url { get; }

        public string VideoTutorialsBannerTextImage { get; }

        public bool IsTutorialVisible
        {
            set
            {
                if (_isTutorialVisible != value)
                {
                    _isTutorialVisible = value;
                }
            }
        }
    }
}
