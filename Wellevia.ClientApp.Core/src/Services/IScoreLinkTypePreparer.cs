/*
 * Declares an internal preparer that turns score open info into a request and applies settings to
 * a model, answering with a bool.
 */
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;

namespace Wellevia.ClientApp.Core.Services
{
    interface IScoreLinkTypePreparer
    {
        Task<ScoreRequest> GetScoreRequest(ScoreOpenInfoModel info);

        Task<bool> SetModelModifiedAsync(KdaSettings settings, object model);
    }
}
