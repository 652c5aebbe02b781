namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Tracks page views made with a preview token.
    /// </summary>
    public interface ITrackingInfoByPreviewTokenService : ITrackingInfoService
    {
    }
}
