using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.Services.Tracking;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Serves both tracking interfaces, so preview-token page views go through the same calls as
    /// other tracking.
    /// </summary>
    public class TrackingInfoByPreviewTokenService : ITrackingInfoByPreviewTokenService, ITrackingInfoService
    {
        #region Fields

        /// <summary>
        /// Page views made with a preview token are stored here as PreviewTrackingDto entries.
        /// </summary>
        private readonly IDataStore<PreviewTrackingDto> _trackingStore;
        /// <summary>
        /// Connectivity settings are kept beside the store, so the service can act on the current
        /// connection state.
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
        }

        #endregion

        #region ITrackingInfoByPreviewTokenService implementation
        #endregion
    }
}
