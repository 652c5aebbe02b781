/*
 * Declares screenshot bookkeeping: a limit read as an int and updated from total-screenshot info,
 * plus per-user screenshot info read and saved by user id.
 */
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IScreenshotInfoManager
    {
        Task<int> GetScreenshotLimit();

        Task UpdateScreenshotLimitInfo(TotalScreenshotInfoModel info);

        Task<UserScreenshotInfoModel> GetScreenshotInfo(string userId);

        Task SaveScreenshotInfo(string userId, UserScreenshotInfoModel model);
    }
}
