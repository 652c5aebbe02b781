using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Services.Multilogin
{
    public interface IScoreSessionService
    {
        /// <summary>
        /// The limit state is read first, then OpenScoreSession is called with the server response.
        /// </summary>
        Task<ScoreSessionLimitModel> GetCurrentScoreSession();
        Task<bool> OpenScoreSession(ScoreSessionLimitResponseModel scoreSessionLimitModel);
        Task ReleaseScoreSession();
        Task<string> GetCurrentSessionInstrumentName(string id);
    }
}
