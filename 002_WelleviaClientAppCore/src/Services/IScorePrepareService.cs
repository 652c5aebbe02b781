using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Opens a score in two steps: Prepare builds the request, then Continue finishes with the
    /// settings.
    /// </summary>
    public interface IScorePrepareService
    {
        Task<ScoreRequest> Prepare(ScoreOpenInfoModel openInfo);

        /// <summary>
        /// Continue needs the request returned by Prepare.
        /// </summary>
        Task<bool> Continue(ScoreRequest scoreRequest, KdaSettings settings);
    }
}
