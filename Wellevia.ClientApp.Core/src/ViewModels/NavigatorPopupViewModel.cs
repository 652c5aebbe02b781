/*
 * Drives the navigator popup over the score viewer. It builds a parts tab and a playlists tab each
 * time it appears, reports tab choices to the score navigation service, and closes itself when
 * that service opens a score page or goes to pricing. The tabs' autoplay subscriptions and the two
 * service event handlers are attached in ViewAppearing and detached in ViewDisappearing, so these
 * two calls are paired.
 */
using System;
using Wellevia.Platform.Contracts.Music;
using Wellevia.ClientApp.Core.Messages;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.Services.ScoreViewerNavigation;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class NavigatorPopupViewModel : BasePopupViewModel
    {
        private readonly IScoreNavigationService _scoreNavigationService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IConnectivitySettings _connectivitySettings;
        private PartsNavigatorTabViewModel _parts;
        private PlaylistsNavigatorTabViewModel _playlists;

        public NavigatorPopupViewModel(IScoreNavigationService scoreNavigationService, IMvxNavigationService navigationService, IConnectivitySettings connectivitySettings)
        {
            _scoreNavigationService = scoreNavigationService;
            _navigationService = navigationService;
            _connectivitySettings = connectivitySettings;
            // Closing goes through the navigation service, and the two service handlers below
            // reuse this command.
            CloseCommand = new MvxAsyncCommand(() => _navigationService.Close(this));
        }

        public IMvxAsyncCommand CloseCommand { get; }

        public PartsNavigatorTabViewModel Parts
        {
            get => _parts;
            private set => SetProperty(ref _parts, value);
        }

        public PlaylistsNavigatorTabViewModel Playlists
        {
            get => _playlists;
            private set => SetProperty(ref _playlists, value);
        }

        /// <summary>
        /// Read each time it is bound, from the current connection state.
        /// </summary>
        public bool IsOffline => !_connectivitySettings.IsConnected;

        /// <summary>
        /// Write-only: the service is told first, with its task discarded rather than awaited; then
        /// SelectedTab is updated and Selected is raised with the same value.
        /// </summary>
        public NavigatorTabType Option
        {
            set
            {
                _ = _scoreNavigationService.NavigationTabChanged(value);
                SelectedTab = value;
                Selected?.Invoke(value);
            }
        }

        /// <summary>
        /// Raised with the tab chosen, once the navigation service is told of it.
        /// </summary>
        public event Action<NavigatorTabType> Selected;

        /// <summary>
        /// The tab shown; the parts tab until another is chosen.
        /// </summary>
        public NavigatorTabType SelectedTab { get; private set; } = NavigatorTabType.Parts;

        /// <summary>
        /// Whether the tabs' views are to be built again before the chosen tab shows.
        /// </summary>
        public bool IsTabViewsResetRequired { get; set; }

        /// <summary>
        /// Fresh tab view models are created on every appearance, so no tab state carries over from
        /// an earlier opening; the playlists tab starts on its list rather than on a playlist's
        /// content.
        /// </summary>
        public override void ViewAppearing()
        {
            Parts = new PartsNavigatorTabViewModel(_scoreNavigationService);
            Playlists = new PlaylistsNavigatorTabViewModel(_scoreNavigationService);
            Parts.SubscribeOnAutoplayChanged();
            Playlists.SubscribeOnAutoplayChanged();
            Playlists.IsContentVisible = false;

            // Opening a score or going to pricing closes the popup through CloseCommand.
            _scoreNavigationService.ScorePageOpening += ScoreNavigationService_ScorePageOpening;
            _scoreNavigationService.NavigatingToPricing += ScoreNavigationService_NavigatingToPricing;
            
            base.ViewAppearing();
        }

        /// <summary>
        /// Undoes ViewAppearing's subscriptions and needs ViewAppearing to have run first, since
        /// Parts and Playlists are null until then.
        /// </summary>
        public override void ViewDisappearing()
        {
            Parts.UnsubscribeFromAutoplayChanged();
            Playlists.UnsubscribeFromAutoplayChanged();

            _scoreNavigationService.ScorePageOpening -= ScoreNavigationService_ScorePageOpening;
            _scoreNavigationService.NavigatingToPricing -= ScoreNavigationService_NavigatingToPricing;

            base.ViewDisappearing();
        }

        /// <summary>
        /// An async void event handler; the event data is not used, so any score page opening
        /// closes the popup.
        /// </summary>
        private async void ScoreNavigationService_ScorePageOpening(object sender, ScoreOpenInfoModel e)
        {
            await CloseCommand.ExecuteAsync();
        }

        private async void ScoreNavigationService_NavigatingToPricing(object sender, bool e)
        {
            await CloseCommand.ExecuteAsync();
        }
    }
}
