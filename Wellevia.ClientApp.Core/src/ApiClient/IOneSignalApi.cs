/*
 * Declares the Refit client for OneSignal's player endpoints: creating or updating a device,
 * reading its info, starting or extending a session, and marking a notification as opened. None of
 * these methods declares an Authorization header.
 */
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models.OneSignal.Request;
using Wellevia.ClientApp.Core.Models.OneSignal.Response;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IOneSignalApi
    {
        [Post("/v1/players")]
        Task<OneSignalDeviceUpdatedModel> CreateDevice([Body] OneSignalDeviceRequest request);

        [Put("/v1/players/{id}")]
        Task<OneSignalDeviceUpdatedModel> UpdateDevice(string id, [Body] OneSignalDeviceRequest request);

        /// <summary>
        /// appId isn't in the route and has no attribute, so Refit sends it as a query string
        /// parameter.
        /// </summary>
        [Get("/v1/players/{id}")]
        Task<OneSignalDeviceInfoModel> GetDeviceInfo(string id, string appId);

        [Post("/v1/players/{id}/on_session")]
        Task<OneSignalApiResultModel> StartNewSession(string id,[Body] OneSignalNewSessionRequest request);

        [Post("/v1/players/{id}/on_focus")]
        Task<OneSignalApiResultModel> ExtendSession(string id, [Body] OneSignalExtendSessionRequest request);


        /// <summary>
        /// The path id here is a notification id, not a player id.
        /// </summary>
        [Put("/v1/notifications/{id}")]
        Task<OneSignalApiResultModel> TrackNotificationOpened(string id, [Body] OneSignalNotificationTrackRequest request);
    }
}
