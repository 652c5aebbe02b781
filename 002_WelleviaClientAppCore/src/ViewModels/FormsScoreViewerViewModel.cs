using System;
using System.Diagnostics;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Services.AppActions;
using Wellevia.ClientApp.Core.Services.AppDisposing;
using Wellevia.ClientApp.Core.Services.AppInfo;
using Wellevia.ClientApp.Core.Services.ContentDownload;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.Logging;
using Wellevia.ClientApp.Core.Services.Network;
using Wellevia.ClientApp.Core.Services.Parts;
using Wellevia.ClientApp.Core.Services.Playback;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.Services.SingleSessionSignalR;
using Wellevia.ClientApp.Core.Services.StartupActions;
using Wellevia.ClientApp.Core.Services.Tutorials;
using Wellevia.ClientApp.Core.Services.Versions;
using Wellevia.ClientApp.Core.ViewModels.Parts;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.PartLists;
using Wellevia.ClientApp.ScoreViewer.Shared.Vibration;
using Wellevia.Platform.Contracts.Actions;
using Wellevia.Platform.Contracts.ContentDownload;
using Wellevia.Platform.Contracts.Devices;
using Wellevia.Platform.Contracts.Enums;
using Wellevia.Platform.Contracts.Parts;
using Wellevia.Platform.Contracts.SingleSessionSignalR;
using Wellevia.Platform.Contracts.Tutorials;
using Wellevia.Platform.Contracts.Versions;
using Wellevia.Shared;
using Wellevia.Shared.Constants;
using Wellevia.Shared.Enums;
using Wellevia.Shared.Messenger;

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
            await _dynamicSeatsService.UnblockDynamicSeatsSync();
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
