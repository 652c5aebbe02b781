using System;
using System.Reactive.Concurrency;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Api.ScoreSession;
using Wellevia.Shared;
using Plugin.Connectivity.Abstractions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Core.Services.Multilogin
{
    /// <summary>
    /// Limits how many devices can have a score open at once. It watches connectivity, sync and the
    /// SignalR session channel.
    /// </summary>
    public class MultiloginService : IMultiloginService
    {
        private readonly IConnectivitySettings _connectivitySettings;
        private readonly ISyncProcess _syncProcess;
        private readonly ISignalRMultiloginService _signalrMultiloginService;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IHubService _hubService;
        private readonly IMvxLog _log;
        
        /// <summary>
        /// Callback supplied through Initialize. It closes the open score when this device loses
        /// its session.
        /// </summary>
        private Func<Task> _closeScoreAction;
        private Wellevia.Platform.Contracts.Profiles.ScoreSessionLimitResponseModel _scoreSessionLimitResponseModel;

        /// <summary>
        /// Cancels a pending session-open request, for example when connectivity changes.
        /// </summary>
        private CancellationTokenSource _openSessionCts;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultiloginService(
            IConnectivitySettings connectivitySettings,
            ISyncProcess syncProcess,
            ISignalRMultiloginService signalrMultiloginService,
            IDeviceInfoService deviceInfoService,
            IHubService hubService)
        {
        }

        public string DeviceId { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public string DeviceName { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(string instrumentId, Func<Task> closeScoreAction)
        {
        }

        /// <summary>
        /// This is an async void event handler, so an exception thrown here cannot reach the caller
        /// of the event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
        }
    }
}
