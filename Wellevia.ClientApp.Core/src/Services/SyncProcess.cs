/*
 * Runs passes that push profile entries, instrument annotations and page annotations, pulling them
 * too on some passes, and then push tracking and preview tracking records. Start needs a profile,
 * builds the sync services on first use, and runs one pass through RunSync. That pass's task is
 * kept in _syncProcess, so a later call waits on it and normally returns without starting a second
 * pass. _isFirstRun decides whether a pass pulls, and _isProfileInitialized decides whether the
 * services must be built. Restart resets both flags, so the next pass rebuilds the services and
 * pulls again.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Enums;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Caching;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;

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
            _userProfileManager = userProfileManager;
            _cryptoService = cryptoService;
            _connectivitySettings = connectivitySettings;
            _log = Mvx.Log;
            // Starting true makes the first pass after construction pull from the server as well
            // as push.
            _isFirstRun = true;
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
            // Each service resolves its own API from the IoC container, so every API type here
            // must be registered before the first Start or manual sync.
            _annotationSyncService = CreateSyncService<InstrumentAnnotationDto, InstrumentAnnotationModel, IInstrumentAnnotationSyncApi>();
            _pageSyncService = CreateSyncService<InstrumentPageAnnotationDto, InstrumentPageAnnotationModel, IInstrumentPageAnnotationSyncApi>();
            _trackingInfoSyncService = CreateSyncService<TrackingDto, TrackingModel, ITrackingInfoSyncApi>();
            _previewTrackingInfoSyncService = CreateSyncService<PreviewTrackingDto, PreviewTokenTrackingItemModel, IPreviewTrackingInfoSyncApi>();
            _userProfileSyncService = CreateSyncService<UserProfileEntry, UserProfileEntryModel, IUserProfileSyncApi>();
            // The flag is set last, so if any resolve throws it stays false and the next call runs
            // Init again.
            _isProfileInitialized = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ISyncService<TEntity, TEntityModel, ISyncApi<TEntityModel>> CreateSyncService<TEntity, TEntityModel, TApi>()
            where TEntity : Entity, new()
            where TEntityModel : EntityModel, new()
            where TApi : class, ISyncApi<TEntityModel>
        {
            // The entity's own API (with its routes) serves the generic sync calls.
            var api = Mvx.IoCProvider.Resolve<TApi>();
            // The specific API is wrapped as its generic ISyncApi, so one SyncService type handles
            // every entity, with calls going through the shared API cache service.
            return new SyncService<TEntity, TEntityModel, ISyncApi<TEntityModel>>(
                new PlatformInvoke<ISyncApi<TEntityModel>>(api, Mvx.IoCProvider.Resolve<IApiCacheService>()));
        }

        /// <summary>
        /// One pass over every sync service; the first pass after a start also pulls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task RunSync(bool doPull)
        {
            // Start clears _isFirstRun before calling here, so a first pass skipped while offline
            // does not pull later unless Restart or a multilogin request asks for it.
            if (!_connectivitySettings.IsConnected)
            {
                _log.Debug("Sync skipped while offline");
                return;
            }

            try
            {
                // The profile entries go first, then the annotations and page annotations; an
                // exception in one step stops the rest of this pass, because all steps share one
                // try block.
                await _userProfileSyncService.Sync(doPull);
                await _annotationSyncService.Sync(doPull);
                await _pageSyncService.Sync(doPull);
                // Tracking and preview tracking are push-only and ignore doPull.
                await _trackingInfoSyncService.PushAsync();
                await _previewTrackingInfoSyncService.PushAsync();
            }
            catch (Exception exception)
            {
                // Errors are logged and not rethrown, so callers awaiting _syncProcess do not see
                // sync failures.
                _log.ErrorException("Sync failed", exception);
            }
        }
        #endregion

        #region ISyncProcess implementation

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task Start(bool isMultiloginRequest = false)
        {
            // Without a profile, nothing is built and no pass runs, and _isFirstRun keeps its
            // value for a later Start.
            if (_userProfileManager.Profile == null)
            {
                _log.Debug("Sync not started: no user profile");
                return;
            }

            if (!_isProfileInitialized)
            {
                Init();
            }

            // A running pass is awaited first. A plain Start then returns and treats that pass as
            // its own, while a multilogin request goes on to run a new pass that pulls.
            if (_syncProcess != null && !_syncProcess.IsCompleted)
            {
                await _syncProcess;
                if (!isMultiloginRequest)
                {
                    return;
                }
            }

            // Example: the first Start gives doPull true, later plain Starts give false, and a
            // multilogin request always gives true.
            var doPull = _isFirstRun || isMultiloginRequest;
            _isFirstRun = false;
            // The task is stored before it is awaited, so overlapping Start or Restart calls can
            // find it and wait on it.
            _syncProcess = RunSync(doPull);
            await _syncProcess;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task Restart()
        {
            // A running pass is awaited first, so the following Start does not rebuild the
            // services while that pass still uses them.
            if (_syncProcess != null && !_syncProcess.IsCompleted)
            {
                await _syncProcess;
            }

            // Resetting both flags makes the Start below rebuild every sync service and pull on
            // its pass.
            _isFirstRun = true;
            _isProfileInitialized = false;
            _syncProcess = null;
            await Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> ManuallyTriggerGetInstallationStatusSync(ManualSyncTrigger trigger, CancellationToken cancellationToken)
        {
            // When offline, or cancelled before starting, the method returns false and sends
            // nothing.
            if (!_connectivitySettings.IsConnected || cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            if (!_isProfileInitialized)
            {
                Init();
            }

            _log.Debug($"Installation status sync triggered ({trigger})");
            try
            {
                // The push runs only after a successful pull, and a failed pull returns false
                // without pushing.
                var result = await _userProfileSyncService.PullAsync();
                if (!result.IsSuccessful)
                {
                    return false;
                }

                await _userProfileSyncService.PushAsync();
                // Cancellation is checked only before the pull and after the push, and the token
                // is not passed to either call, so a cancel in between lets both finish but makes
                // the result false.
                return !cancellationToken.IsCancellationRequested;
            }
            catch (Exception exception)
            {
                _log.ErrorException("Installation status sync failed", exception);
                return false;
            }
        }
        #endregion
    }
}
