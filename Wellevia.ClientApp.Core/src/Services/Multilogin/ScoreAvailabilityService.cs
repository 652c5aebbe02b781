/*
 * Decides whether this device may keep a score open when the user's session can move between
 * devices. It asks IScoreSessionService and closes the score through the caller's action when
 * another device holds it. AreScoreSessionsAvailable runs the retried check in
 * CheckScoreAvailabilityAsync and remembers the device and score, which VerifyScoreAvailability
 * and VerifyAndCloseScore reuse for later single checks. When the check fails, the user is asked
 * to try again or close. ForceCloseScoreViewer closes the score and shows the holding score and
 * device in a dialog sent to the main thread.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Constants;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.ClientApp.Core.Utils;
using Polly;

namespace Wellevia.ClientApp.Core.Services.Multilogin
{
    public class ScoreAvailabilityService : IScoreAvailabilityService
    {
        private readonly IScoreSessionService _scoreSessionService;
        private readonly IDialogService _dialogService;
        private readonly IMvxLog _log;
        private readonly IMvxMainThreadAsyncDispatcher _mvxMainThreadDispatcher;

        /// <summary>
        /// The device and score of the last check, so later checks ask for the same score.
        /// </summary>
        private string _deviceName;
        private string _instrumentId;
        private string _instrumentName;

        public ScoreAvailabilityService(IScoreSessionService scoreSessionService, IDialogService dialogService, IMvxMainThreadAsyncDispatcher mvxMainThreadDispatcher)
        {
            _scoreSessionService = scoreSessionService;
            _dialogService = dialogService;
            _mvxMainThreadDispatcher = mvxMainThreadDispatcher;
            _log = Mvx.Log;
        }

        /// <summary>
        /// Returns the server's session model, or null when the user is unauthorized or chooses
        /// Close. A result with HasReachedLimits true is retried 4 times, after 2, 4, 8 and 16
        /// seconds, because Polly numbers attempts from 1. If every try is limited, the last
        /// limited result is returned and failCount ends at 4.
        /// </summary>
        private async Task<ScoreSessionLimitModel> CheckScoreAvailabilityAsync(string deviceName, string instrumentId, string instrumentName, Func<Task> closeScoreAction, bool displayHubErrorMessage)
        {
            var failCount = 0;
            var retryPolicy = Policy
                .HandleResult<ScoreSessionLimitModel>(model =>
                {
                    var isNoScoreSessionsAvailable = model.HasReachedLimits;
                    return isNoScoreSessionsAvailable;
                })
                .WaitAndRetryAsync(4, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), (result, timeSpan) => failCount++);

            try
            {
                return await retryPolicy.ExecuteAsync(async () =>
                {
                    // The probe uses a fresh tick-based id, and the real check is made only after
                    // the probe gets an answer.
                    var signalRSession = await _scoreSessionService.EstablishSessionCheck(DateTime.Now.Ticks.ToString());
                    if (signalRSession)
                    {
                        _log.Trace("Establish Session check successful");
                        var scoreSessionResult = await _scoreSessionService.CheckScoreSessionAsync(deviceName, instrumentId, instrumentName, closeScoreAction);
                        return scoreSessionResult;
                    }
                    _log.Trace("Could not establish connection, it will be retried in ~ 30 sec");
                    // The policy handles results only, so this exception is not retried and goes
                    // straight to the catch below. Any PlatformInvokeException from the check does
                    // the same, and other exception types leave this method.
                    throw new PlatformInvokeException((int?)HttpStatusCode.InternalServerError, "SignalRConnectionLostMessage");
                });
            }
            catch (PlatformInvokeException platformInvokeException)
            {
                _log.Warn($"{LoggingConstants.ScoreSessionException} -{LoggingConstants.Message}: {platformInvokeException.Message}", platformInvokeException);
                
                if (platformInvokeException.ResultType == ResultType.Unauthorized)
                {
                    await closeScoreAction();
                    await _dialogService.ShowError(platformInvokeException.Message);
                    return null;
                }
                
                // Worked value: 1 + 2 + 4 + 8 = 15 seconds is 0.25 minutes, which rounds up to 1,
                // so "1 minutes" goes into the busy text. That text is shown only when an earlier
                // try returned a limited result; otherwise a single space leads the try-again
                // text.
                var totalRetryTime = TimeSpan.FromSeconds(Math.Pow(2, 0) + Math.Pow(2, 1) + Math.Pow(2, 2) + Math.Pow(2, 3));
                var totalRetryTimeInMinutes = Math.Ceiling(totalRetryTime.TotalMinutes);
                var displayMessage = await _dialogService.ShowAsync((failCount > 0 ? string.Format(AppResource.BusyScoreMessage, $"{(totalRetryTimeInMinutes > 0 ? totalRetryTimeInMinutes : 1)} minutes") : " ") + AppResource.PleaseTryAgainLater, displayHubErrorMessage ? AppResource.OfflineState_PleaseCheckYourConnection : string.Empty, AppResource.OfflineState_TryAgain, AppResource.Close);
                if (displayMessage is true)
                {
                    // Try again runs the whole check anew with the connection hint turned off, so
                    // the hint appears only on the first dialog. Each further failure shows the
                    // dialog again.
                    return await CheckScoreAvailabilityAsync(deviceName, instrumentId, instrumentName, closeScoreAction, false);
                }
                else
                {
                    await closeScoreAction();
                }
            }

            return null;
        }
        
        /// <summary>
        /// Returns false only when the check ends on a session held elsewhere; the user is then
        /// told and the score is closed. A null result from any failure path of the check counts as
        /// available.
        /// </summary>
        public async Task<bool> AreScoreSessionsAvailable(string deviceName, string instrumentId, string instrumentName, Func<Task> closeScoreAction)
        {
            // Kept for VerifyScoreAvailability, which takes no arguments.
            _deviceName = deviceName;
            _instrumentId = instrumentId;
            _instrumentName = instrumentName;
            var session = await CheckScoreAvailabilityAsync(deviceName, instrumentId, instrumentName, closeScoreAction, true);
            
            if (session?.HasReachedLimits == true)
            {
                await _mvxMainThreadDispatcher.ExecuteOnMainThreadAsync(async () =>
                {
                    await _dialogService.ShowAsync(AppResource.BusyScoreMessage, session.DeviceName, AppResource.Ok);
                });
                await closeScoreAction();
                return false;
            }
            
            return true;
        }

        public async Task<bool> VerifyScoreAvailability()
        {
            try
            {
                // Makes one check without retries, using the values from the last
                // AreScoreSessionsAvailable call. The no-op action means nothing is closed here,
                // even on Unauthorized.
                var session = await _scoreSessionService.CheckScoreSessionAsync(_deviceName, _instrumentId, _instrumentName, () => Task.CompletedTask);
                return session?.HasReachedLimits != true;
            }
            catch (PlatformInvokeException exception)
            {
                // Without an answer the score stays open; the next check asks again.
                _log.Warn($"{LoggingConstants.ScoreSessionException} - {LoggingConstants.Message}: {exception.Message}", exception);
                return true;
            }
        }

        /// <summary>
        /// Closes the score first, then tells the user. Example: instrument "A" and device "B" give
        /// the title "A - B". Empty or null parts are dropped, so device "B" alone gives "B", and
        /// neither gives an empty title.
        /// </summary>
        public async Task ForceCloseScoreViewer(Func<Task> closeScoreAction, string deviceName = "", string instrumentId = "", bool displayHubError = false)
        {
            await closeScoreAction();

            var instrumentName = string.IsNullOrEmpty(instrumentId)
                ? string.Empty
                : await _scoreSessionService.GetCurrentSessionInstrumentName(instrumentId);
            var message = displayHubError
                ? AppResource.OfflineState_PleaseCheckYourConnection
                : AppResource.BusyScoreMessage;
            var title = string.Join(" - ", new[] { instrumentName, deviceName }.Where(x => !string.IsNullOrEmpty(x)));

            await _mvxMainThreadDispatcher.ExecuteOnMainThreadAsync(async () =>
            {
                await _dialogService.ShowAsync(message, title, AppResource.Ok);
            });
        }

        public async Task<bool> VerifyAndCloseScore(Func<Task> closeScoreAction)
        {
            if (await VerifyScoreAvailability())
            {
                return true;
            }

            // The current server session names the device and score that hold it. A null session
            // leaves both parts out of the dialog title.
            var session = await _scoreSessionService.GetCurrentScoreSession();
            await ForceCloseScoreViewer(closeScoreAction, session?.DeviceName, session?.CurrentInstrumentId);
            return false;
        }
    }
}
