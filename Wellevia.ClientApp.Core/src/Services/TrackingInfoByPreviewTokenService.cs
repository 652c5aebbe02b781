/*
 * Records tracking entries for score previews opened through a preview token rather than by a
 * signed-in user. Create stores a new PreviewTrackingDto in the injected data store, marks whether
 * the device was offline at that moment, and returns an Entity keyed by the session id. Track then
 * hands that entity, the same store and the current offline state to the static
 * TrackingInfoByUserService.Track.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Services.Tracking;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Services
{
    public class TrackingInfoByPreviewTokenService : ITrackingInfoByPreviewTokenService, ITrackingInfoService
    {
        #region Fields

        private readonly IDataStore<PreviewTrackingDto> _trackingStore;
        /// <summary>
        /// Read at each call, so the offline flag reflects connectivity at that moment, not at
        /// construction.
        /// </summary>
        private readonly IConnectivitySettings _connectivitySettings;

        #endregion

        #region Properties

        #endregion

        #region Events

        #endregion

        #region Lifecycle

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TrackingInfoByPreviewTokenService(
            IDataStore<PreviewTrackingDto> trackingStore,
            IConnectivitySettings connectivitySettings)
        {
            _trackingStore = trackingStore;
            _connectivitySettings = connectivitySettings;
        }

        #endregion

        #region ITrackingInfoByPreviewTokenService implementation

        /// <summary>
        /// A preview has no signed-in session: the preview token names the session.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<Entity> Create(string resourceRef, string ScoreSessionId, string originIpAddress, int resourceType, int pageNumber = 1)
        {
            // StartLogging and EndLogging both begin at creation time but come from two separate
            // UtcNow reads. The Id is a Guid in "n" format, which is 32 hex digits without
            // hyphens. The session id fills both PreviewTokenRef and CorrelationId. Pages holds
            // the page number as text, so the default of 1 is stored as "1".
            var trackingInfo = new PreviewTrackingDto
            {
                Id = Guid.NewGuid().ToString("n"),
                StartLogging = DateTime.UtcNow,
                EndLogging = DateTime.UtcNow,
                ResourceRef = resourceRef,
                ResourceType = resourceType,
                PreviewTokenRef = ScoreSessionId,
                CorrelationId = ScoreSessionId,
                IpAddress = originIpAddress,
                Pages = pageNumber.ToString(),
                IsOfflineWhenOpening = !_connectivitySettings.IsConnected
            };

            // Awaiting the store means the record exists before the caller receives the entity.
            await _trackingStore.AddItemAsync(trackingInfo);
            // The returned Id is the session id, not the generated record Id.
            return new Entity { Id = ScoreSessionId };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task Track(Entity track, int pageNumber)
        {
            // Offline is passed as the negation of IsConnected, the same rule Create uses for
            // IsOfflineWhenOpening.
            return TrackingInfoByUserService.Track(_trackingStore, track, pageNumber, !_connectivitySettings.IsConnected);
        }
        #endregion
    }
}
