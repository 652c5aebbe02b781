/*
 * Refit interface whose generated client reads, opens and releases score sessions and fetches an
 * edition title; each of the four methods declares the Bearer Authorization header.
 */
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Services.Caching;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IScoreSessionApi
    {
        [MethodImpl(MethodImplOptions.NoInlining)] [Get("/v3/scoresessions/state/{id}")] [Headers("Authorization: Bearer")]
        Task<ScoreSessionLimitModel> GetCurrentScoreSession(string id);

        /// <summary>
        /// The id goes into the route and the PUT carries no body; the bool is read from the
        /// response.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] [Put("/v3/scoresessions/release/{id}")] [Headers("Authorization: Bearer")]
        Task<bool> ReleaseScoreSessions(string id);

        /// <summary>
        /// With no route placeholder to fill, Refit sends the model as the body of the PUT.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] [Put("/v3/scoresessions/open")] [Headers("Authorization: Bearer")]
        Task<bool> OpenScoreSession(ScoreSessionLimitModel model);

        [MethodImpl(MethodImplOptions.NoInlining)] [Get("/v3/scoresessions/editiontitle/{id}")] [Headers("Authorization: Bearer")]
        Task<string> GetEditionTitle(string id);
    }
}
