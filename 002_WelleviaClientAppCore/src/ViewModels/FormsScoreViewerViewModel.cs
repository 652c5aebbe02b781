using System;
using System.Diagnostics;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.Services.Tutorials;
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
        }

        readonly IMvxMessenger _messenger;
        readonly IDynamicSeatsService _dynamicSeatsService;
        KdaSettings _settings;
        IKdaItemDeleteService _kdaItemDeleteService;
        IMvxNavigationService _navigationService;
        bool _isVisible;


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
        /// Write-only; the value given is dropped.
        /// </summary>
        public bool IsHelpVisible
        {
            set
            {
            }
        }
    }
}
