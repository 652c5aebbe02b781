/*
 * Records a viewing session as a TrackingDto in a data store and updates that record as pages are
 * viewed. Create stores a new record under a fresh id, with the session id as its CorrelationId,
 * start and end both set to now, the opening page in Pages, and whether the device was offline. It
 * returns an Entity carrying that session id. Track uses the Entity to find the record by
 * CorrelationId and update its pages, end time and viewed seconds. Track does nothing unless
 * Create has already stored a record for that session.
 */
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Services.Tracking;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using System;
using System.Linq;
using MvvmCross;
using Wellevia.Shared;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services
{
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

        public async Task<Entity> Create(string resourceRef, string ScoreSessionId, string originIpAddress, int resourceType, int pageNumber = 1)
        {
            // Resolved from the container on each call; ipAddress is null when the tracker has no
            // current IP info.
            IIpAddressTracker ipAddressTracker = Mvx.IoCProvider.Resolve<IIpAddressTracker>();
            string ipAddress = ipAddressTracker.CurrentIpInfo?.IpAddress;

            var trackingInfo = new TrackingDto
            {
                Id = Guid.NewGuid().ToString("n"),
                StartLogging = DateTime.UtcNow,
                EndLogging = DateTime.UtcNow,
                ResourceRef = resourceRef,
                CorrelationId = ScoreSessionId,
                LastIpAddress = originIpAddress,
                IpAddress = ipAddress,
                ResourceType = resourceType,
                Pages = pageNumber.ToString(),
                IsOfflineWhenOpening = !_connectivitySettings.IsConnected,
                DynamicSeatSessionRef = _dynamicSeatsService.CurrentSessionId
            };

            await _trackingStore.AddItemAsync(trackingInfo);

            // The returned Id is the session id, not the record's Id, because Track looks records
            // up by CorrelationId.
            var entity = new Entity
            {
                Id = ScoreSessionId
            };

            return entity;
        }

        /// <summary>
        /// Adds the page to the session's record and moves its end to now.
        /// </summary>
        public Task Track(Entity track, int pageNumber)
        {
            return Track(_trackingStore, track, pageNumber, !_connectivitySettings.IsConnected);
        }

        /// <summary>
        /// Adds the page to the session's record in the store and moves its end to now; the preview
        /// tracking keeps its records the same way.
        /// </summary>
        internal static async Task Track<T>(IDataStore<T> trackingStore, Entity track, int pageNumber, bool isOffline) where T : TrackingDto, new()
        {
            if (track?.Id == null)
            {
                return;
            }

            // If several records share the correlation id, only the first one found is updated.
            var trackingInfo = (await trackingStore.FindBy(x => x.CorrelationId == track.Id)).FirstOrDefault();
            if (trackingInfo == null)
            {
                return;
            }

            // Pages holds a comma-separated list, and empty entries are dropped so a null or empty
            // value starts a new list. For example, "1,3" with page 3 stays "1,3", and with page 5
            // becomes "1,3,5".
            var pages = (trackingInfo.Pages ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (!pages.Contains(pageNumber.ToString()))
            {
                pages.Add(pageNumber.ToString());
            }

            trackingInfo.Pages = string.Join(",", pages);
            trackingInfo.EndLogging = DateTime.UtcNow;
            // Measured from the StartLogging set in Create and truncated to whole seconds, so 90.7
            // seconds is stored as 90.
            trackingInfo.ViewedInSeconds = (int)(trackingInfo.EndLogging - trackingInfo.StartLogging).TotalSeconds;
            // Overwritten on each Track call, so it reflects the connection state at the most
            // recent page.
            trackingInfo.IsOfflineWhenClosing = isOffline;
            await trackingStore.AddOrUpdateItemAsync(trackingInfo);
        }
    }
}
