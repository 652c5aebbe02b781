using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Opens a score in two steps: LoadResourceModelAsync builds the request, then
    /// SaveModifiedResourceAsync finishes with the settings.
    /// </summary>
    public interface IScorePrepareService
    {
        Task<ScoreRequest> LoadResourceModelAsync(ScoreOpenInfoModel openInfo);

        /// <summary>
        /// SaveModifiedResourceAsync needs the request returned by LoadResourceModelAsync.
        /// </summary>
        Task<bool> SaveModifiedResourceAsync(ScoreRequest scoreRequest, KdaSettings settings);
    }
}
