/*
 * Ties this device's score session to a SignalR hub connection and falls back to
 * IPollingMultiloginService when the hub cannot be used. Initialize stores the session model and
 * close action, registers the MultiLogin and Closed handlers, and starts connecting.
 * OpenConnection waits for that start, stores the connection id in the model and opens the session
 * on the server. When the server calls MultiLogin, the callback rechecks availability, which
 * closes the score if another device holds it. A closed hub or restored connectivity runs a
 * retried probe that either stops polling or starts it, and CloseAsync undoes the subscriptions
 * and releases the session.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Constants;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.ClientApp.Core.Utils;
using Plugin.Connectivity.Abstractions;
using Polly;
using Polly.Retry;

namespace Wellevia.ClientApp.Core.Services.Multilogin
{
    public class SignalRMultiloginService : ISignalRMultiloginService
    {
        private readonly IConnectivitySettings _connectivitySettings;
        private readonly IScoreSessionService _scoreSessionService;
        private readonly IDialogService _dialogService;
        private readonly IHubService _hubService;
        private readonly IScoreAvailabilityService _scoreAvailabilityService;
        private readonly IPollingMultiloginService _pollingMultiloginService;
        private readonly IMvxLog _log;
        private Func<Task> _closeScoreAction;
        private ScoreSessionLimitResponseModel _sessionModel;
        /// <summary>
        /// Set when a MultiLogin callback closed the score; while it is set, restored connectivity
        /// does not reconnect. A successful probe and CloseAsync clear it.
        /// </summary>
        private bool _didReceiveDisconnectMessage = false;

        /// <summary>
        /// The hub connection Initialize starts; a session is opened once it has ended, so the
        /// session names the connection.
        /// </summary>
        private Task _connecting = Task.CompletedTask;

        /// <summary>
        /// The hub method the server calls on the device whose session was taken over.
        /// </summary>
        private const string MultiLoginMethod = "MultiLogin";

        public SignalRMultiloginService(IConnectivitySettings connectivitySettings, IDialogService dialogService, IScoreSessionService scoreSessionService,
            IHubService hubService,
            IScoreAvailabilityService scoreAvailabilityService, 
            IPollingMultiloginService pollingMultiloginService)
        {
            _dialogService = dialogService;
            _scoreSessionService = scoreSessionService;
            _hubService = hubService;
            _scoreAvailabilityService = scoreAvailabilityService;
            _pollingMultiloginService = pollingMultiloginService;
            _connectivitySettings = connectivitySettings;
            
            _log = Mvx.Log;
        }

        public void Initialize(ScoreSessionLimitResponseModel scoreSessionLimitResponseModel, Func<Task> closeScoreAction)
        {
            _sessionModel = scoreSessionLimitResponseModel;
            _log.Trace($"{LoggingConstants.SignalR} - Device Id: {_sessionModel?.DeviceId}, Instrument Id: {_sessionModel?.CurrentInstrumentId}");

            // Actions are combined, not replaced: each Initialize adds one and all of them run on
            // close. Awaiting the combined delegate waits only for the last one's task, and
            // CloseAsync drops them all.
            _closeScoreAction += closeScoreAction;
            _hubService.GetHubConnection().On<ScoreSessionLimitResponseModel>(MultiLoginMethod, OnMultiLoginCallback);
            // Every hub close runs the retried probe, which starts polling or closes the score
            // when it fails.
            _hubService.GetHubConnection().Closed += async exception => await EstablishConnectionCheckAsync();
            if (_connectivitySettings.IsConnected)
            {
                // Offline, no start is made here; ConnectivityChanged connects once the network
                // returns.
                _connecting = ConnectAsync(new CancellationToken());
            }

            // Removes any earlier subscription first, so calling Initialize again keeps one handler.
            _connectivitySettings.ConnectivityChanged -= ConnectivityChanged;
            _connectivitySettings.ConnectivityChanged += ConnectivityChanged;
        }

        /// <summary>
        /// Reconnects only after the probe succeeds, and never while a takeover has left the score
        /// closed.
        /// </summary>
        private async void ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            _log.Trace($"_didReceiveDisconnectMessage: {_didReceiveDisconnectMessage}, _connectivitySettings.IsConnected - {_connectivitySettings.IsConnected}");
            if (!_didReceiveDisconnectMessage && _connectivitySettings.IsConnected)
            {
                var establishConnectionCheck = await EstablishConnectionCheckAsync();
                _log.Trace($"establishConnectionCheck: {establishConnectionCheck}");
                if (establishConnectionCheck)
                {
                    await ConnectAsync(new CancellationToken());
                }                
            }
        }
        
        private async void OnMultiLoginCallback(ScoreSessionLimitResponseModel model)
        {
            // Any polling is stopped, whether or not a model came with the call.
            _pollingMultiloginService.Cleanup();

            if (model != null)
            {
                _log.Trace($"{LoggingConstants.SignalR} - Device Id from server: {model.DeviceId}");
                    
                var instrumentName = await _scoreSessionService.GetCurrentSessionInstrumentName(model.CurrentInstrumentId);
                // The lambda reads _closeScoreAction only when the check closes the score, so it
                // uses the actions registered at that moment. A true result means the score may
                // stay open; false means it was closed.
                var hasReachedLimit = await _scoreAvailabilityService.AreScoreSessionsAvailable(model.DeviceName, model.CurrentInstrumentId, instrumentName, closeScoreAction: async () => await _closeScoreAction());

                _log.Trace($"{LoggingConstants.SignalR} - Session Allowed: {hasReachedLimit}");
                    
                if (hasReachedLimit is false)
                {
                    _didReceiveDisconnectMessage = true;
                } 
            }
        }

        private async Task<bool> EstablishConnectionCheckAsync()
        {
            // The same tick-based id is used for every try of this probe.
            var id = DateTime.Now.Ticks.ToString();
            var retryPolicy = Policy
                .Handle<Exception>(exception =>
                {
                    if(exception is PlatformInvokeException pe && pe.ResultType == ResultType.Unauthorized)
                        return false;
                    return true;
                })
                .OrResult<bool>(isSessionEstablished => isSessionEstablished != true)
                .WaitAndRetryAsync(5, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)));

            try
            {
                _log.Trace($"Attempting Establish Connection Check for: {id}");
                var establishSessionCheck =
                    await retryPolicy.ExecuteAsync(async () => await _scoreSessionService.EstablishSessionCheck(id));

                if (establishSessionCheck)
                {
                    _pollingMultiloginService.Cleanup();
                    _didReceiveDisconnectMessage = false;
                    _log.Trace($"{LoggingConstants.SignalR}: Successfully established Check");
                    return true;
                }

                await StartPollingAsync(new CancellationToken());
                return false;
            }
            catch (Exception exception)
            {
                var message = exception.GetBaseException().Message;
                _log.Warn($"{LoggingConstants.ScoreSessionException}- {LoggingConstants.Message}: {message}", exception);
                // An exception that was not retried, or was still thrown on the last try, closes
                // the score before the error is shown.
                await _closeScoreAction();
                if(exception is PlatformInvokeException pe && pe.ResultType == ResultType.Unauthorized) await _dialogService.ShowError(pe.Message);
                else await _dialogService.ShowAsync(message, AppResource.Error, AppResource.Ok);
                return false;
            }
        }

        private async Task StartPollingAsync(CancellationToken cancellationToken)
        {
            var retryPolicy = Policy
                .HandleResult<PolicyResult>(pollingResult => pollingResult.Outcome != OutcomeType.Successful && !cancellationToken.IsCancellationRequested)
                .WaitAndRetryAsync(5, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)));
            // The inner capture turns an exception from StartPolling into a failed outcome instead
            // of throwing it. The outer policy then calls StartPolling again, up to 5 more times
            // after 2 to 32 seconds, unless the token was cancelled. A call that returns normally
            // is made only once.
            await retryPolicy.ExecuteAndCaptureAsync(() => Policy.Handle<Exception>().RetryAsync(0).ExecuteAndCaptureAsync(() =>
            {
                _pollingMultiloginService.StartPolling(_closeScoreAction);
                return Task.CompletedTask;
            }));
        }

        /// <summary>
        /// Starts the hub connection when it is not running yet; the session then names its
        /// connection, so the server can tell this device when another one takes the score.
        /// </summary>
        private async Task ConnectAsync(CancellationToken cancellationToken)
        {
            var connection = _hubService.GetHubConnection();
            try
            {
                // Only a disconnected connection is started, so one that is already connecting or
                // connected is left as it is.
                if (connection.State == HubConnectionState.Disconnected)
                {
                    await connection.StartAsync(cancellationToken);
                }

                if (_sessionModel != null)
                {
                    // The id is refreshed on every call, so the model names the current connection
                    // when the session is opened.
                    _sessionModel.SignalrConnectionId = connection.ConnectionId;
                }
            }
            catch (Exception exception)
            {
                _log.Warn($"{LoggingConstants.SignalR} - {LoggingConstants.Message}: {exception.Message}", exception);
                // Any start failure, including cancellation, falls back to polling.
                await StartPollingAsync(cancellationToken);
            }
        }

        public async Task OpenConnection(CancellationToken cancellationToken)
        {
            // Without Initialize there is no model to open, so nothing happens.
            if (_sessionModel == null)
            {
                return;
            }

            if (_connectivitySettings.IsConnected)
            {
                // Waiting for the start from Initialize means the following ConnectAsync usually
                // finds the connection running and only copies its id. It starts the connection
                // again only if that start failed or the connection has dropped.
                await _connecting;
                await ConnectAsync(cancellationToken);
            }

            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // The newest session wins: the server tells the device that held the score before, and
            // that device closes it.
            var isOpened = await _scoreSessionService.OpenScoreSession(_sessionModel);
            _log.Trace($"{LoggingConstants.SignalR} - Session opened: {isOpened}");
            // Offline or after a failed start, the session is still opened, and polling is started
            // instead of the hub.
            if (!_hubService.IsConnected)
            {
                await StartPollingAsync(cancellationToken);
            }
        }

        public async Task CloseAsync(string deviceId)
        {
            _log.Trace($"{LoggingConstants.SignalR} - Closing session of device {deviceId}");
            // Subscriptions, polling and close actions are dropped before the server calls, so a
            // connectivity change during the release does not reconnect. deviceId is only logged.
            _connectivitySettings.ConnectivityChanged -= ConnectivityChanged;
            _pollingMultiloginService.Cleanup();
            _closeScoreAction = null;
            _didReceiveDisconnectMessage = false;

            // ReleaseScoreSession swallows its own failures, so the hub connection is still
            // closed.
            await _scoreSessionService.ReleaseScoreSession();
            await _hubService.CloseConnectionAsync();
        }
    }
}
