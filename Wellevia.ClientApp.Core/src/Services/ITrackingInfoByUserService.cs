namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Tracks page views of a signed-in user's score session.
    /// </summary>
    public interface ITrackingInfoByUserService : ITrackingInfoService
    {
    }
}
