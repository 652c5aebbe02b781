using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;
using Wellevia.Shared.Logging;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Syncs annotations, page annotations, tracking, preview-token tracking and profile entries
    /// with the server.
    /// </summary>
    public class SyncProcess : ISyncProcess
    {
        #region Fields

        private readonly IUserProfileManager _userProfileManager;
        private readonly ICryptoService _cryptoService;
        private readonly IConnectivitySettings _connectivitySettings;
        private readonly IMvxLog _log;

        /// <summary>
        /// Each sync service pairs a local DTO type with a server model type and an API typed on
        /// that model.
        /// </summary>
        private ISyncService<
            InstrumentAnnotationDto,
            InstrumentAnnotationModel,
            ISyncApi<InstrumentAnnotationModel>> _annotationSyncService;
        private ISyncService<
            InstrumentPageAnnotationDto,
            InstrumentPageAnnotationModel,
            ISyncApi<InstrumentPageAnnotationModel>> _pageSyncService;
        private ISyncService<
            TrackingDto,
            TrackingModel,
            ISyncApi<TrackingModel>> _trackingInfoSyncService;
        private ISyncService<
            PreviewTrackingDto,
            PreviewTokenTrackingItemModel,
            ISyncApi<PreviewTokenTrackingItemModel>> _previewTrackingInfoSyncService;
        /// <summary>
        /// The profile entry sync comes last in the declarations, but that does not fix the order
        /// in which the syncs run.
        /// </summary>
        private ISyncService<UserProfileEntry, 
            UserProfileEntryModel, 
            ISyncApi<UserProfileEntryModel>> _userProfileSyncService;

        /// <summary>
        /// Both flags start false, so the first pass and profile setup happen only after the
        /// process runs.
        /// </summary>
        private bool _isFirstRun;
        private bool _isProfileInitialized;
        /// <summary>
        /// The running sync task is kept so a new pass can check it before starting another.
        /// </summary>
        private Task _syncProcess;

        #endregion

        #region Properties

        #endregion

        #region Events

        #endregion

        #region Lifecycle

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SyncProcess(
            IUserProfileManager userProfileManager,
            ICryptoService cryptoService,
            IConnectivitySettings connectivitySettings)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates the sync services; the fields are not readonly, so they are set here and not in
        /// the constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Init()
        {
        }
        #endregion

        #region ISyncProcess implementation
        #endregion
    }
}
