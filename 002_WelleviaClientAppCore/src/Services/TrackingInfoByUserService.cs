using Wellevia.ApiClient;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.Tracking;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using System;
using Wellevia.Platform.Enums;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Records each page view as a TrackingDto and hands back an Entity whose id is the score
    /// session id, so the caller can link later calls to that session.
    /// </summary>
    public class TrackingInfoByUserService : Core.Services.ITrackingInfoByUserService, ITrackingInfoService
    {
        private readonly IDataStore<TrackingDto> _trackingStore;
        private readonly IConnectivitySettings _connectivitySettings;
        private readonly IDynamicSeatsService _dynamicSeatsService;

        public TrackingInfoByUserService(IDataStore<TrackingDto> trackingStore, IConnectivitySettings connectivitySettings, IDynamicSeatsService dynamicSeatsService)
        {
            _trackingStore = trackingStore;
            _connectivitySettings = connectivitySettings;
            _dynamicSeatsService = dynamicSeatsService;
        }

        public async Task<Entity> GetEntity(string resourceRef, string ScoreSessionId, string originIpAddress, ResourceType resourceType, int pageNumber)
        {
            IIpAddressTracker ipAddressTracker = UiResolver.GetUi<IIpAddressTracker>();
            // Two addresses are stored: the one the caller passes in as the origin, and the one
            // the UI-side tracker reports for this device.
            string ipAddress = await ipAddressTracker.GetIpAddress();

            // search for any requests where pageNumber <0 , to map the page number to the pdf, and resourceRef is a WUPC
            if (pageNumber < 0 && resourceRef?.Length == 8)
            {
                // Only negative page numbers with an 8-character reference are resolved; any other
                // negative value is stored as given.
                pageNumber = await _dynamicSeatsService.GetDynamicSeats(resourceRef);
            }

            var trackingInfo = new TrackingDto
            {
                Id = Guid.NewGuid().ToString("n"),
                TimeStamp = DateTime.UtcNow,
                ResourceRef = resourceRef,
                SessionId = ScoreSessionId,
                OriginIpAddress = originIpAddress,
                IpAddress = ipAddress,
                ResourceType = resourceType,
                PageNumber = pageNumber
            };

            // The record is written before the entity is returned, so a failing store call means
            // no entity reaches the caller.
            await _trackingStore.CreateItem(trackingInfo);

            var entity = new Entity
            {
                EntityId = ScoreSessionId
            };

            return entity;
        }
    }
}
