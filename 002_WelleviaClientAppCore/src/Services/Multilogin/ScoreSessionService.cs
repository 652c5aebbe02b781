using System;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Constants;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.Platform.Contracts.Profiles;
using Polly;

namespace Wellevia.ClientApp.Core.Services.Multilogin
{
    /// <summary>
    /// Wraps the score session API calls and tags each request with this device's id.
    /// </summary>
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
            // The device id is read from the device info service on every call, never cached.
            var scoreSessionLimitResponseModel = new ScoreSessionLimitResponseModel
            {
                DeviceId = _deviceId,
                DeviceName = deviceName,
                InstrumentId = instrumentId,
                InstrumentName = instrumentName
            };

            try
            {
                return await _scoreSessionApi.Invoke((c, t) => c.CheckAvailableScoreSessionAsync(scoreSessionLimitResponseModel, t));
            }
            catch (PlatformInvokeException pe) when(pe.ErrorCode == ErrorCode.UserDeviceNotRegistered)
            {
                _log.Warn($"{LoggingConstants.ScoreSessionException} - {LoggingConstants.Message}: {pe.Message}", pe);
                await closeScoreAction();
                throw;
            }
        }

        /// <summary>
        /// Returns false on any PlatformInvokeException, so callers see a failed connection as
        /// false, not as an exception.
        /// </summary>
        public async Task<bool> EstablishSessionCheck(string id)
        {
            try
            {
                // Runs without the profile timeout, so a slow server is not cut short by it.
                return await _scoreSessionApi.InvokeWithoutProfileTimeout((c, t) => c.EstablishConnectionCheck(id, t));
            }
            catch (PlatformInvokeException exception)
            {
                _log.Warn($"Could not establish connection to the server - {exception.Message}", exception);
                return false;
            }
        }
        
        private string _deviceId => _deviceInfoService.GetDeviceId();
    }
}
