/*
 * Wraps the score session API for this device: every call goes through IPlatformInvoke, and this
 * device's id is read from IDeviceInfoService on each use. CheckScoreSessionAsync turns the
 * server's current session into a yes-or-no limit, and EstablishSessionCheck serves as a
 * reachability probe. The open, release and title calls pass through with logging, and release and
 * title failures are logged and swallowed.
 */
using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Constants;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.Platform.Contracts.Profiles;
using Polly;

namespace Wellevia.ClientApp.Core.Services.Multilogin
{
    public class ScoreSessionService : IScoreSessionService
    {
        private readonly IPlatformInvoke<IScoreSessionApi> _scoreSessionApi;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IMvxLog _log;

        public ScoreSessionService(IPlatformInvoke<IScoreSessionApi> scoreSessionApi, IDeviceInfoService deviceUserTokenService)
        {
            _scoreSessionApi = scoreSessionApi;
            _deviceInfoService = deviceUserTokenService;
            
            _log = Mvx.Log;
        }

        public async Task<ScoreSessionLimitModel> CheckScoreSessionAsync(string deviceName, string instrumentId, string instrumentName, Func<Task> closeScoreAction)
        {
            // Only DeviceId of this model is read below; the device name and instrument id are not
            // sent to the server.
            var scoreSessionLimitResponseModel = new ScoreSessionLimitResponseModel
            {
                DeviceId = _deviceId,
                DeviceName = deviceName,
                CurrentInstrumentId = instrumentId
            };

            try
            {
                // The session the server holds for this user; the limit is reached while it belongs to
                // another device that has the score open.
                var current = await _scoreSessionApi.Invoke(c => c.GetCurrentScoreSession(scoreSessionLimitResponseModel.DeviceId))
                              ?? new ScoreSessionLimitModel(); // none held: the score is available
                // Example: if this device is "A" and the server's session belongs to device "B"
                // with instrument "7", the result is true. The same session on device "A", or any
                // session with no instrument, gives false.
                current.HasReachedLimits = current.DeviceId != scoreSessionLimitResponseModel.DeviceId
                                           && !string.IsNullOrEmpty(current.CurrentInstrumentId);

                _log.Trace($"Score session check for {instrumentName}: {(current.HasReachedLimits ? "held by " + current.DeviceName : "available")}");
                return current;
            }
            catch (PlatformInvokeException pe) when(pe.ResultType == ResultType.Unauthorized)
            {
                _log.Warn($"{LoggingConstants.ScoreSessionException} - {LoggingConstants.Message}: {pe.Message}", pe);
                await closeScoreAction();
                // Closing before the rethrow means the score is already closed when the caller's
                // own catch sees the Unauthorized exception.
                throw;
            }
        }

        public async Task<bool> EstablishSessionCheck(string id)
        {
            try
            {
                // The id goes where a device id normally goes. Any answer, even an empty one,
                // counts as reachable, and only a PlatformInvokeException gives false.
                await _scoreSessionApi.Invoke(c => c.GetCurrentScoreSession(id), maskCancelled: false);
                return true;
            }
            catch (PlatformInvokeException exception)
            {
                _log.Warn($"Could not establish connection to the server - {exception.Message}", exception);
                return false;
            }
        }
        
        public async Task<ScoreSessionLimitModel> GetCurrentScoreSession()
        {
            // There is no catch here, so failures reach the caller.
            return await _scoreSessionApi.Invoke(c => c.GetCurrentScoreSession(_deviceId));
        }

        /// <summary>
        /// Opens the session for this device; the server then pushes out the oldest session over the
        /// user's limit.
        /// </summary>
        public async Task<bool> OpenScoreSession(ScoreSessionLimitResponseModel scoreSessionLimitModel)
        {
            // Changes the caller's model: a DeviceId already set is kept, and a null one becomes
            // this device's id.
            scoreSessionLimitModel.DeviceId = scoreSessionLimitModel.DeviceId ?? _deviceId;
            return await _scoreSessionApi.Invoke(c => c.OpenScoreSession(scoreSessionLimitModel));
        }

        public async Task ReleaseScoreSession()
        {
            try
            {
                // Failures are logged and not rethrown, so a caller that closes the connection
                // afterwards still does so.
                await _scoreSessionApi.Invoke(c => c.ReleaseScoreSessions(_deviceId));
            }
            catch (PlatformInvokeException exception)
            {
                _log.Warn($"{LoggingConstants.ScoreSessionException} - {LoggingConstants.Message}: {exception.Message}", exception);
            }
        }

        /// <summary>
        /// The title of the score the session holds; empty when it has none or the server names none
        /// (the takeover is then told without it).
        /// </summary>
        public async Task<string> GetCurrentSessionInstrumentName(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }

            try
            {
                // An API failure gives an empty title rather than an exception.
                return await _scoreSessionApi.Invoke(c => c.GetEditionTitle(id));
            }
            catch (PlatformInvokeException exception)
            {
                _log.Warn($"{LoggingConstants.ScoreSessionException} - {LoggingConstants.Message}: {exception.Message}", exception);
                return string.Empty;
            }
        }

        /// <summary>
        /// Read anew on every access; nothing is cached here.
        /// </summary>
        private string _deviceId => _deviceInfoService.GetDeviceId();
    }
}
