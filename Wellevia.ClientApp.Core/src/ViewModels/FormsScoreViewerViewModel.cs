using System;
using System.Diagnostics;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using MvvmCross;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.DynamicSeats;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services.Multilogin;
using Wellevia.ClientApp.Core.Services.PreviewScore;
using Wellevia.ClientApp.Core.Services.ScoreViewerNavigation;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.Services.Tutorials;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.Platform.Contracts.Enums;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Score viewer page; when it leaves the screen it closes itself and releases any dynamic seats
    /// it had blocked.
    /// </summary>
    public class FormsScoreViewerViewModel : BaseViewModel, IClosableViewModel, IConnectivityInfo
    {

        public override void Prepare(NavLink parameter)
        {
            base.Prepare(parameter);
            _link = parameter;
            AppMenu = new ContextMenuViewModel(parameter?.LinkType ?? LinkType.Unknown, ContextMenuType.Instrument, parameter);
        }

        /// <summary>
        /// The score of the link opens as the page is shown.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            await OpenScore();
        }

        /// <summary>
        /// Shown again after it left the screen and closed its score (the window's Forward after Back),
        /// the page opens the score anew: its seat is claimed again and its score session opened.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            if (_isClosed)
            {
                _isClosed = false;
                _ = OpenScore();
            }
        }

        readonly IMvxMessenger _messenger;
        readonly IDynamicSeatsService _dynamicSeatsService;
        KdaSettings _settings;
        IKdaItemDeleteService _kdaItemDeleteService;
        IMvxNavigationService _navigationService;
        bool _isVisible;
        NavLink _link;
        IScorePage _player;
        bool _isClosed;


        public FormsScoreViewerViewModel(IMvxNavigationService navigationService
            , IKdaItemDeleteService kdaItemDeleteService
            , IMvxMessenger messenger
            , IDynamicSeatsService dynamicSeatsService
            , KdaSettings settings
            )
        {
            _navigationService = navigationService;
            _kdaItemDeleteService = kdaItemDeleteService;
            _messenger = messenger;
            _dynamicSeatsService = dynamicSeatsService;
            _settings = settings;
        }

        /// <summary>
        /// async void, because this overrides a void lifecycle hook; an exception thrown after the
        /// await is not returned to the caller.
        /// </summary>
        public override async void ViewDisappearing()
        {
            base.ViewDisappearing();

            // The close action runs before seats are released, so it completes even if the release
            // fails or takes a long time.
            ClosableViewModelAction();
            Debug.WriteLine($"ClosableViewModelAction invoked");

            // Seats are released on every disappearance of the view, not only when the user closes
            // it on purpose.
            await _dynamicSeatsService.LeaveScore();
        }

        /// <summary>
        /// The page that shows and annotates the score (the score viewer's Forms page).
        /// </summary>
        public IScorePage Player => _player ??= Mvx.IoCProvider.Resolve<IScorePage>();

        /// <summary>
        /// The page's own view model, once the page has it.
        /// </summary>
        public IScorePageBindingContext ScorePageBindingContext { get; set; }

        /// <summary>
        /// The menu of the open score.
        /// </summary>
        public ContextMenuViewModel AppMenu { get; private set; }

        /// <summary>
        /// True from the start of opening the score until its pages are read.
        /// </summary>
        public bool IsScorePageInitInProgress { get; private set; }

        public bool IsLoggedIn => _userProfileManager?.Profile != null;

        /// <summary>
        /// Raised with whether the help button shows.
        /// </summary>
        public event EventHandler<bool> HelpButtonVisibility;

        /// <summary>
        /// Leaves the score for the discover screen.
        /// </summary>
        public IMvxAsyncCommand CommandNavigateToDashboardCommand => new MvxAsyncCommand(() => _navigationService.Navigate<MainViewModel>());

        /// <summary>
        /// Opens the score of the link: how it opens (source, first page, layer) and whether the user
        /// may open it are settled first, its stored item prepared, a seat claimed where the user
        /// reads on a seat group's seats, and its score session opened
        /// (another device that had the score open is told); then the page reads it, and the
        /// navigator loads the parts around it.
        /// </summary>
        private async Task OpenScore()
        {
            if (_link == null)
            {
                return;
            }

            IsScorePageInitInProgress = true;
            try
            {
                await Mvx.IoCProvider.Resolve<IScoreViewerModeManager>().SetMode(_link, _settings);
                if (!await Mvx.IoCProvider.Resolve<IPreviewService>().PerformChecksAndPrepareScore(_settings, _link))
                {
                    await _navigationService.Close(this);
                    return;
                }

                // A member of a seat group reads scores on one of the group's seats: one is claimed as
                // the score opens, and with none free the score does not open.
                if (await _dynamicSeatsService.TryInviteToGroup() == DynamicSeatGroupStatus.InsideGroup
                    && await _dynamicSeatsService.TryOccupySeat() != SeatOccupationResult.SeatOccupied)
                {
                    await _dialogService.ShowAsync(AppResource.DynamicSeats_SeatIsNotAvailable, AppResource.DynamicSeats_TryAgainLater, AppResource.Ok);
                    await _navigationService.Close(this);
                    return;
                }

                var multilogin = Mvx.IoCProvider.Resolve<IMultiloginService>();
                multilogin.Initialize(_settings.Model.Id, ClosePage);
                await multilogin.OpenScoreSession();
                await Player.Open(new ScoreOpenInfoModel(_link.LinkType, _settings.Model.Id));

                // The navigator lists the parts of the score's edition and the user's playlists,
                // and opens a part chosen there in the same page.
                var scoreNavigation = Mvx.IoCProvider.Resolve<IScoreNavigationService>();
                // An upload's navigator lists the upload itself.
                Mvx.IoCProvider.Resolve<NavigatorPopupOptions>().LinkType = _link.LinkType;
                scoreNavigation.SetCurrentKdaStoreItem(Player, _settings.Model);
                scoreNavigation.StartPartsLoaderTask();
            }
            catch (ServerException e)
            {
                // A token the server refuses (a preview that is not valid) shows why; the page closes.
                await _dialogService.ShowError(e.Message);
                await _navigationService.Close(this);
            }
            catch (PlatformInvokeException e)
            {
                // A part the server refuses (an unknown part) shows why, else the generic error; the page closes.
                if (!await e.ShowDialogAsync(_dialogService))
                    await _dialogService.ShowError(AppResource.SomethingWentWrong);
                await _navigationService.Close(this);
            }
            finally
            {
                IsScorePageInitInProgress = false;
            }
        }

        /// <summary>
        /// Closes the open score: a download still running stops and its score session is released.
        /// </summary>
        public async Task CloseScore()
        {
            _isClosed = true;
            if (_player != null)
            {
                await _player.AbortScoreDownload();
            }

            await Mvx.IoCProvider.Resolve<IMultiloginService>().ReleaseScoreSession();
        }

        /// <summary>
        /// Closes the score viewer page; the viewer's own close button calls it.
        /// </summary>
        public async Task ClosePage()
        {
            await _navigationService.Close(this);
        }

        /// <summary>
        /// Clears offline items that can no longer be opened, once the viewer is left.
        /// </summary>
        private void ClosableViewModelAction()
        {
            _ = _kdaItemDeleteService.DeleteOldUnavailableOfflineItems();
        }

        /// <summary>
        /// Write-only; the page's help button follows it.
        /// </summary>
        public bool IsHelpVisible
        {
            set
            {
                HelpButtonVisibility?.Invoke(this, value);
            }
        }
    }
}
