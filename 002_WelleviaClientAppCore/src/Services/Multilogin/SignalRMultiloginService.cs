using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Constants;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services.Logger;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.ClientApp.Core.Utils;
using Plugin.Connectivity.Abstractions;
using Polly;
using Polly.Retry;

namespace Wellevia.ClientApp.Core.Services.Multilogin
{
    /// <summary>
    /// Listens on the hub for notices that another device took the score, and falls back to polling
    /// when the hub connection cannot be confirmed.
    /// </summary>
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
        private bool _didReceiveDisconnectMessage = false;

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
            _log.Trace($"{Wellevia.ClientApp.Core.Application.SignalR} - Device Id: {_sessionModel?.DeviceId}, Instrument Id: {_sessionModel?.InstrumentId}");

            // += adds to any earlier delegate, so calling Initialize again makes one close run
            // every registered action.
            _closeScoreAction += closeScoreAction;
            _hubService.MultiLoginCallback = () => OnMultiLoginCallback(_sessionModel);
            // A closed hub connection triggers a new check, which reconnects the hub or starts
            // polling.
            _hubService.ConnectionClosed = EstablishConnectionCheckAsync;
            if (_connectivitySettings.IsConnected)
            {
                _hubService.Connect(_sessionModel.DeviceId, new CancellationToken());
            }

            // Subscribes on each Initialize call, so calling it again adds another handler.
            _connectivitySettings.ConnectivityChanged += ConnectivityChanged;
        }

        private async void ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            _log.Trace($"_didReceiveDisconnectMessage: {_didReceiveDisconnectMessage}, _connectivitySettings.IsConnected - {_connectivitySettings.IsConnected}");
            // After this device has been pushed out, a network return does not reconnect it.
            if (!_didReceiveDisconnectMessage && _connectivitySettings.IsConnected)
            {
                var establishConnectionCheck = await EstablishConnectionCheckAsync();
                _log.Trace($"establishConnectionCheck: {establishConnectionCheck}");
                if (establishConnectionCheck)
                {
                    _hubService.Connect(_sessionModel.DeviceId, new CancellationToken());
                }                
            }
        }
        
        /// <summary>
        /// async void: exceptions here are not seen by the hub service. Polling stops first so it
        /// does not also react to the same takeover.
        /// </summary>
        private async void OnMultiLoginCallback(ScoreSessionLimitResponseModel model)
        {
            await _pollingMultiloginService.StopPollingAsync();

            if (model != null)
            {
                _log.Trace($"{Wellevia.ClientApp.Core.Application.SignalR} - Device Id from server: {model.DeviceId}");
                    
                var hasReachedLimit = await _scoreAvailabilityService.AreScoreSessionsAvailable(model.DeviceName, model.InstrumentId, model.InstrumentName, closeScoreAction: async () => await _closeScoreAction());

                _log.Trace($"{Wellevia.ClientApp.Core.Application.SignalR} - Session Allowed: {hasReachedLimit}");
                    
                // The variable is true when the score may stay open; false means the score was
                // closed, so later network changes must not reconnect.
                if (hasReachedLimit is false)
                {
                    _didReceiveDisconnectMessage = true;
                } 
            }
        }

        private async Task<bool> EstablishConnectionCheckAsync()
        {
            var id = DateTime.Now.Ticks.ToString();
            // Retries on any error except an unregistered device, and on a false result. Five
            // retries wait 2, 4, 8, 16 and 32 seconds, about a minute in all.
            var retryPolicy = Policy
                .Handle<Exception>(exception =>
                {
                    if(exception is PlatformInvokeException pe && pe.ErrorCode == ErrorCode.UserDeviceNotRegistered)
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
                    // A working connection replaces polling and clears the pushed-out flag.
                    _pollingMultiloginService.StopPolling();
                    _didReceiveDisconnectMessage = false;
                    _log.Trace($"{Wellevia.ClientApp.Core.Application.SignalR}: Successfully established Check");
                    return true;
                }

                // Only reached when every retry returned false; polling then watches the session
                // instead of the hub.
                await StartPollingAsync(new CancellationToken());
                return false;
            }
            catch (Exception exception)
            {
                var message = exception.GetException();
                _log.Warn($"{LoggingConstants.ScoreSessionException}- {LoggingConstants.Message}: {message}", exception);
                // Any exception that gets past the retries closes the score before the dialog is
                // shown.
                await _closeScoreAction();
                if(exception is PlatformInvokeException pe && pe.ErrorCode == ErrorCode.UserDeviceNotRegistered) _dialogService.ShowQuicklyForgotTheCodeView();
                else await _dialogService.ShowError(Application.Messages.ErrorTitle, message, Application.Buttons.OkCaption);
                return false;
            }
        }

        /// <summary>
        /// Retries starting the poll up to five times (2 to 32 seconds apart) while its outcome is
        /// not successful. The token passed in is a new one with no way to cancel it.
        /// </summary>
        private async Task StartPollingAsync(CancellationToken cancellationToken)
        {
            var retryPolicy = Policy
                .HandleResult<PolicyResult>(pollingResult => pollingResult.Outcome != OutcomeType.Successful && !cancellationToken.IsCancellationRequested)
                .WaitAndRetryAsync(5, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)));
            await retryPolicy.ExecuteAndCaptureAsync(async () => await _pollingMultiloginService.StartPollingAsync(_closeScoreAction));
        }
    }
}
