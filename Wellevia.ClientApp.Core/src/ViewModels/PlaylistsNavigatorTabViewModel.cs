/*
 * Backs the navigator's playlists tab, which shows either the list of playlists or the parts of
 * one chosen playlist. Both lists are copied from the score navigation service, which raises
 * events as playlists load, as a playlist is chosen and as its parts load. The handlers switch the
 * view and copy the lists again on the main thread. Choosing a playlist or a part runs that item's
 * own SelectCommand, and going back calls the service's NavigationRequested and returns to the
 * list.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Services.ScoreViewerNavigation;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class PlaylistsNavigatorTabViewModel : MvxViewModel, ISkeletonSupportable
    {
        private readonly IScoreNavigationService _scoreNavigationService;
        private readonly MvxObservableCollection<PlaylistInfoViewModel> _playlists;
        private readonly MvxObservableCollection<IPartModel> _playlistParts;

        private bool _isContentVisible;
        private bool _isSkeleton;
        /// <summary>
        /// A local autoplay flag toggled by the checkbox command; it starts false and is not read
        /// back from the service.
        /// </summary>
        private bool _isAutoplay;

        public PlaylistsNavigatorTabViewModel(IScoreNavigationService scoreNavigationService)
        {
            _scoreNavigationService = scoreNavigationService;
            _playlists = new MvxObservableCollection<PlaylistInfoViewModel>();
            _playlistParts = new MvxObservableCollection<IPartModel>();
            BackToPlaylistsCommand = new MvxCommand(BackToPlaysts);
            // Flips the local flag and writes the new value to the service in one assignment;
            // starting from false, the first run sets both to true.
            AutoPlayCheckBoxCommand = new MvxCommand(() => _scoreNavigationService.IsAutoplayPlaylistParts = _isAutoplay = !_isAutoplay);
            // Null playlists, and playlists without a SelectCommand, are ignored.
            SelectPlaylistCommand = new MvxCommand<PlaylistInfoViewModel>(playlist => playlist?.SelectCommand?.Execute(null));
            SelectPartCommand = new MvxCommand<IPartModel>(part => part?.SelectCommand?.Execute(null));
        }

        public IMvxCommand BackToPlaylistsCommand { get; }

        /// <summary>
        /// Turns the autoplay of the playlist's parts on or off.
        /// </summary>
        public IMvxCommand AutoPlayCheckBoxCommand { get; }

        /// <summary>
        /// Opens the playlist chosen in the list: its parts are loaded.
        /// </summary>
        public IMvxCommand<PlaylistInfoViewModel> SelectPlaylistCommand { get; }

        /// <summary>
        /// Opens the part chosen in the playlist in the score page.
        /// </summary>
        public IMvxCommand<IPartModel> SelectPartCommand { get; }

        /// <summary>
        /// What the tab shows: the list of playlists, or the parts of the playlist chosen.
        /// </summary>
        public PlaylistsNavigatorViewType ViewType => _isContentVisible ? PlaylistsNavigatorViewType.PlaylistContent : PlaylistsNavigatorViewType.Playlists;

        public string SelectedPlaylistTitle { get; private set; }

        public bool IsEmpty => _playlists.Count == 0;

        /// <summary>
        /// Example: with the content visible, zero parts or a skeleton state gives true; while the
        /// list of playlists shows, it is false.
        /// </summary>
        public bool IsContentEmpty => (_playlistParts.Count == 0 || _isSkeleton) && _isContentVisible;

        public bool IsSkeleton
        {
            set => SetProperty(ref _isSkeleton, value);
        }

        /// <summary>
        /// ViewType is derived from this flag, so its change is raised only when the value actually
        /// changes.
        /// </summary>
        public bool IsContentVisible
        {
            set
            {
                if (SetProperty(ref _isContentVisible, value))
                    RaisePropertyChanged(nameof(ViewType));
            }
        }

        /// <summary>
        /// As in the parts tab, the value is not stored; only PropertyChanged for Autoplay is
        /// raised.
        /// </summary>
        public bool Autoplay
        {
            set
            {
                RaisePropertyChanged(nameof(Autoplay));
            }
        }

        public IList<PlaylistInfoViewModel> Playlists => _playlists;
        public IList<IPartModel> PlaylistContent => _playlistParts;
        public int CurrentPartIndex => _scoreNavigationService.CurrentPartIndex;

        protected bool IsPlaylistSelected { get; private set; }

        public override void ViewAppearing()
        {
            _scoreNavigationService.OnAutoplayChanged += ScoreNavigationService_OnAutoplayOptionChanged;
            _scoreNavigationService.PlaylistSelected += ScoreNavigationService_PlaylistSelected;
            _scoreNavigationService.PlaylistsLoaded += ScoreNavigationService_PlaylistsLoaded;
            _scoreNavigationService.PlaylistPartsLoaded += ScoreNavigationService_PlaylistPartsLoaded;
            ImportPartsFromService();
        }

        public override void ViewDisappearing()
        {
            _scoreNavigationService.OnAutoplayChanged -= ScoreNavigationService_OnAutoplayOptionChanged;
            _scoreNavigationService.PlaylistSelected -= ScoreNavigationService_PlaylistSelected;
            _scoreNavigationService.PlaylistsLoaded -= ScoreNavigationService_PlaylistsLoaded;
            _scoreNavigationService.PlaylistPartsLoaded -= ScoreNavigationService_PlaylistPartsLoaded;
        }

        private void ScoreNavigationService_OnAutoplayOptionChanged(object sender, bool isAutoplayEnabled)
        {
            Autoplay = isAutoplayEnabled;
        }

        /// <summary>
        /// Clears the title, tells the service a navigation was requested, then switches the tab
        /// back to the list of playlists.
        /// </summary>
        private void BackToPlaysts()
        {
            SelectedPlaylistTitle = null;
            _scoreNavigationService.NavigationRequested();
            IsContentVisible = false;
        }

        /// <summary>
        /// The service passes the chosen playlist's title, and the tab then switches to that
        /// playlist's content.
        /// </summary>
        private void ScoreNavigationService_PlaylistSelected(object sender, string e)
        {
            SelectedPlaylistTitle = e;
            IsPlaylistSelected = true;
            IsContentVisible = true;
        }

        /// <summary>
        /// The lists are copied again through the main-thread dispatcher, and IsEmpty and
        /// IsContentEmpty are raised directly in this handler; the success flag is not checked.
        /// </summary>
        private void ScoreNavigationService_PlaylistsLoaded(object sender, bool isSuccessfullyLoaded)
        {
            Dispatcher.RequestMainThreadAction(ImportPartsFromService);
            
            RaisePropertyChanged(() => IsEmpty);
            RaisePropertyChanged(() => IsContentEmpty);
        }

        /// <summary>
        /// Copies both lists again on the main thread, as the playlists handler does, but raises
        /// only IsContentEmpty.
        /// </summary>
        private void ScoreNavigationService_PlaylistPartsLoaded(object sender, bool isSuccessfullyLoaded)
        {
            Dispatcher.RequestMainThreadAction(ImportPartsFromService);
            
            RaisePropertyChanged(() => IsContentEmpty);
        }


        /// <summary>
        /// Both lists are replaced from the service whichever event led here. The skeleton depends
        /// on the playlists count alone, so a chosen playlist with no parts shows no skeleton while
        /// other playlists exist.
        /// </summary>
        private void ImportPartsFromService()
        {
            _playlists.ReplaceWith(_scoreNavigationService.Playlists);
            _playlistParts.ReplaceWith(_scoreNavigationService.PlaylistParts);
            // The open part's row is selected among the parts just listed.
            RaisePropertyChanged(nameof(CurrentPartIndex));
            
            IsSkeleton = _playlists.Count == 0;
        }

        /// <summary>
        /// Called by the popup to receive autoplay changes; pair each call with
        /// UnsubscribeFromAutoplayChanged.
        /// </summary>
        public void SubscribeOnAutoplayChanged()
        {
            _scoreNavigationService.OnAutoplayChanged += ScoreNavigationService_OnAutoplayOptionChanged;
        }

        public void UnsubscribeFromAutoplayChanged()
        {
            _scoreNavigationService.OnAutoplayChanged -= ScoreNavigationService_OnAutoplayOptionChanged;
        }
    }
}
