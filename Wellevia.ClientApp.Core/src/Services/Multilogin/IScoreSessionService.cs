/*
 * Score session contract: read the current session, open or release one, get an instrument name by
 * id, check a session for device and instrument with a close-score callback, and establish a
 * session check.
 */
using System;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Services.Multilogin
{
    public interface IScoreSessionService
    {
        Task<ScoreSessionLimitModel> GetCurrentScoreSession();
        Task<bool> OpenScoreSession(ScoreSessionLimitResponseModel scoreSessionLimitModel);
        Task ReleaseScoreSession();
        Task<string> GetCurrentSessionInstrumentName(string id);
        Task<ScoreSessionLimitModel> CheckScoreSessionAsync(string deviceName, string instrumentId, string instrumentName, Func<Task> closeScoreAction);
        Task<bool> EstablishSessionCheck(string id);
    }
}
