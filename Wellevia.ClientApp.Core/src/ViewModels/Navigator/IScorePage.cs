/*
 * Contract for a page that opens a score asynchronously and can abort its download.
 */
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.ViewModels.Navigator
{
    public interface IScorePage
    {
        Task Open(ScoreOpenInfoModel openInfo);
        Task<bool> AbortScoreDownload();
    }
}
