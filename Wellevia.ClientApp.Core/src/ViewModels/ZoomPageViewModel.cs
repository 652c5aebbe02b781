/*
 * Steps through a list of cover images one at a time. Setup stores a copy of the list and a start
 * index, and ZoomFirstSelectedPage shows that entry. The previous and next commands then move the
 * index and publish the new Cover.
 */
using System.Collections.Generic;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class ZoomPageViewModel : MvxViewModel
    {
        private string _baseCoverUrl;
        private List<string> _covers;
        private int _currentIndex;

        public ZoomPageViewModel()
        {
            PreviousPageCommand = new MvxCommand(SetPreviousPageCover);
            NextPageCommand = new MvxCommand(SetNextPageCover);
        }

        public string Cover
        {
            get => _baseCoverUrl;
            // SetProperty raises the change only when the URL differs.
            set => SetProperty(ref _baseCoverUrl, value);
        }

        public IMvxCommand CloseCommand { set; get; }

        public IMvxCommand PreviousPageCommand { set; get; }

        public IMvxCommand NextPageCommand { set; get; }

        public bool CanGoPrevious => _currentIndex != 0;

        public bool CanGoNext => _currentIndex != _covers.Count - 1;

        /// <summary>
        /// Needs a non-empty list and an index inside it. Cover and CanGoNext read _covers, which
        /// is null before Setup.
        /// </summary>
        public void Setup(IList<string> covers, int currentIndex)
        {
            _covers = new List<string>(covers);
            _currentIndex = currentIndex;
        }

        /// <summary>
        /// Shows the page the zoom was set up to start at.
        /// </summary>
        public void ZoomFirstSelectedPage()
        {
            Cover = _covers[_currentIndex];
        }

        public void CleanUp()
        {
        }

        private void SetPreviousPageCover()
        {
            GetPage(-1);
        }

        private void SetNextPageCover()
        {
            GetPage(1);
        }

        /// <summary>
        /// Only 1 and -1 move the index, and at either end nothing changes. With three covers at
        /// index 2, next stays put and previous shows index 1.
        /// </summary>
        private void GetPage(int direction)
        {
            if (direction == 1)
            {
                if (_currentIndex == _covers.Count - 1)
                {
                    return;
                }

                _currentIndex += direction;
                Cover = _covers[_currentIndex];
            }
            else if (direction == -1)
            {
                if (_currentIndex == 0)
                {
                    return;
                }

                _currentIndex += direction;
                Cover = _covers[_currentIndex];
            }
        }
    }
}
