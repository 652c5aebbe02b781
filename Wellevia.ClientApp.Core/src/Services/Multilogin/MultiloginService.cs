/*
 * Keeps one device's claim on a score session through a SignalR multilogin channel and reacts to
 * connectivity changes. Initialize must run first: it stores the close callback, builds the
 * session model from the device id, device name and instrument id, hands both to the SignalR
 * service and subscribes to connectivity changes. OpenScoreSession and ReleaseScoreSession then
 * use that model as their sign of being initialized. Going offline cancels a pending open; coming
 * back online runs a sync and then opens the session again. Releasing unsubscribes and clears the
 * model and callback, so Initialize has to run again before the next open.
 */
using System;
using System.Reactive.Concurrency;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Logging;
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
        /// <summary>
        /// Null until Initialize runs and again after a release; OpenScoreSession and
        /// ReleaseScoreSession return early while it is null.
        /// </summary>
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
            _connectivitySettings = connectivitySettings;
            _syncProcess = syncProcess;
            _signalrMultiloginService = signalrMultiloginService;
            _deviceInfoService = deviceInfoService;
            _hubService = hubService;
            // The logger comes from the MvvmCross static log at construction rather than through a
            // constructor parameter.
            _log = MvvmCross.Mvx.Log;
        }

        /// <summary>
        /// Read from the device info service on every access, so the id is not cached here.
        /// </summary>
        public string DeviceId { [MethodImpl(MethodImplOptions.NoInlining)] get => _deviceInfoService.GetDeviceId(); }

        public string DeviceName { [MethodImpl(MethodImplOptions.NoInlining)] get => _deviceInfoService.GetDeviceName(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(string instrumentId, Func<Task> closeScoreAction)
        {
            _closeScoreAction = closeScoreAction;
            // A new model is built on each Initialize, taking the device id and name as they are
            // at that moment.
            _scoreSessionLimitResponseModel = new Wellevia.Platform.Contracts.Profiles.ScoreSessionLimitResponseModel
            {
                DeviceId = DeviceId,
                DeviceName = DeviceName,
                CurrentInstrumentId = instrumentId
            };

            _signalrMultiloginService.Initialize(_scoreSessionLimitResponseModel, closeScoreAction);
            // Removing the handler before adding it keeps a single subscription when Initialize
            // runs more than once. Removing a handler that is not attached does nothing for a .NET
            // event.
            _connectivitySettings.ConnectivityChanged -= ConnectivityChanged;
            _connectivitySettings.ConnectivityChanged += ConnectivityChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task OpenScoreSession()
        {
            // Nothing is attempted offline; the connectivity handler calls this method again once
            // the device reconnects.
            if (_scoreSessionLimitResponseModel == null || !_connectivitySettings.IsConnected)
            {
                return;
            }

            // An earlier request that is still pending is cancelled, so only the latest open keeps
            // running.
            _openSessionCts?.Cancel();
            _openSessionCts = new CancellationTokenSource();
            try
            {
                await _signalrMultiloginService.OpenConnection(_openSessionCts.Token);
            }
            catch (Exception exception)
            {
                // Failures are logged and not rethrown, so callers and the connectivity handler
                // never see an exception from here.
                _log.ErrorException("Opening the score session failed", exception);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ReleaseScoreSession()
        {
            // Cancelling and unsubscribing come before the null check, so calling release
            // repeatedly still leaves no pending request and no handler.
            _openSessionCts?.Cancel();
            _openSessionCts = null;
            _connectivitySettings.ConnectivityChanged -= ConnectivityChanged;
            if (_scoreSessionLimitResponseModel == null)
            {
                return;
            }

            try
            {
                // The session is closed under this device's id.
                await _signalrMultiloginService.CloseAsync(DeviceId);
            }
            catch (Exception exception)
            {
                _log.ErrorException("Releasing the score session failed", exception);
            }

            // The state is cleared even when closing failed, because the catch above swallows the
            // error.
            _scoreSessionLimitResponseModel = null;
            _closeScoreAction = null;
        }

        /// <summary>
        /// This is an async void event handler, so an exception thrown here cannot reach the caller
        /// of the event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Only the pending request is cancelled; the subscription stays, so the next reconnect
            // can open the session again.
            if (!e.IsConnected)
            {
                _openSessionCts?.Cancel();
                return;
            }

            // Back online: changes made offline go up first, then the session is asked for again.
            await _syncProcess.Start();
            // OpenScoreSession checks the model and connectivity again, so a release that happens
            // during the sync makes this call return without opening anything.
            await OpenScoreSession();
        }
    }
}
