using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Services.PreviewScore;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;
using Wellevia.Shared.Constants;

namespace Wellevia.ClientApp.Core.Services.ScoreViewerNavigation
{
    public partial class ScoreNavigationService : IScoreNavigationService
    {

        private readonly IMvxLog _log;
        private readonly IPlatformInvoke<IUserProfileApi> _userProfilePlatform;
        private readonly IPlatformInvoke<IPlaylistApi> _playlistPlatform;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IPartsProvider _partsProvider;
        private readonly IScoreAccessLimitationService _scoreAccessLimitationService;
        private readonly IMvxNavigationService _navigationService;

        private readonly NavigatorPopupOptions _navigatorPopupOptions;
        private readonly object _lockObject;

        private IScorePage _scorePage;
        private KdaStoreItem _currentKdaStoreItem;
        private InstrumentEditionModel _instrumentEditionModel;
        private CancellationTokenSource _cts;
        private Task _loadTask;
        private NavigatorTabType _lastSelectedItemTab;
        private bool _isLoadingTaskCompleted;
        private int _editionPartIndex;
        private int _playlistPartIndex;

        public ScoreNavigationService(
            IMvxLog log,
            IPlatformInvoke<IUserProfileApi> userProfilePlatform,
            IPlatformInvoke<IPlaylistApi> playlistPlatform,
            IUserProfileManager userProfileManager,
            IPartsProvider partsProvider,
            IScoreAccessLimitationService scoreAccessLimitationService,
            IMvxNavigationService navigationService,
            NavigatorPopupOptions navigatorPopupOptions
        )
        {
            _log = log;
            _userProfilePlatform = userProfilePlatform;
            _playlistPlatform = playlistPlatform;
            _userProfileManager = userProfileManager;
            _partsProvider = partsProvider;
            _scoreAccessLimitationService = scoreAccessLimitationService;
            _navigationService = navigationService;
            _navigatorPopupOptions = navigatorPopupOptions;

            ScorePageOpening += OnScorePageOpening;
            NavigatingToPricing += OnNavigatingToPricing;

            _lockObject = new object();
        }

        private void OnScorePageOpening(object sender, ScoreOpenInfoModel e)
        {
            // Every score opening resets the completion flag; preview mode or missing open info
            // also clears autoplay and the selected playlist.
            IsLoadingTaskCompleted = false;
            if (e == null || e.OpenInPreviewMode)
            {
                IsAutoplayEditionParts = false;
                IsAutoplayPlaylistParts = false;
                SelectedPlaylistId = null;
                SelectedPlaylistTitle = null;
            }
        }

        private void OnNavigatingToPricing(object sender, bool e)
        {
            // Only a true argument turns off edition autoplay; playlist autoplay is left as it is.
            if (e)
            {
                IsAutoplayEditionParts = false;
            }
        }

        public event EventHandler<ScoreOpenInfoModel> ScorePageOpening;
        public event EventHandler<string> PlaylistSelected;

        public event EventHandler<bool> EditionPartsLoaded;
        public event EventHandler<bool> PlaylistsLoaded;
        public event EventHandler<bool> PlaylistPartsLoaded;
        public event EventHandler<bool> OnAutoplayChanged;
        public event EventHandler<bool> IsLoadingTaskCompletedPropertyChanged;
        public event EventHandler<bool> NavigatingToPricing;

        public bool IsLoadingTaskCompleted
        {
            get => _isLoadingTaskCompleted;
            private set
            {
                _isLoadingTaskCompleted = value;
                IsLoadingTaskCompletedPropertyChanged?.Invoke(this, value);
            }
        }

        public int CurrentEditionPartIndex
        {
            get => _editionPartIndex;
            private set
            {
                _editionPartIndex = value;
                // Out-of-range or negative indexes are still stored but mark no part as current;
                // earlier parts keep their IsCurrent flag.
                if (EditionParts != null && value < EditionParts.Count && value >= 0)
                {
                    EditionParts[value].IsCurrent = true;
                }
            }
        }

        public int CurrentPlaylistPartIndex
        {
            get => _playlistPartIndex;
            private set
            {
                _playlistPartIndex = value;
                if (PlaylistParts != null && value < PlaylistParts.Count && value >= 0)
                {
                    PlaylistParts[value].IsCurrent = true;
                }
            }
        }

        public IList<IPartModel> EditionParts { get; private set; }

        public IList<IPartModel> PlaylistParts { get; private set; }

        public IList<PlaylistInfoViewModel> Playlists { get; private set; }

        public bool IsAutoplayEditionParts
        {
            set
            {
                _isAutoplayEditionParts = value;
                OnAutoplayChanged?.Invoke(this, value);
            }
        }

        public bool IsAutoplayPlaylistParts
        {
            set
            {
                _isAutoplayPlaylistParts = value;
                OnAutoplayChanged?.Invoke(this, value);
            }
        }

        public string SelectedPlaylistId
        {
            set => _selectedPlaylistId = value;
        }

        public string SelectedPlaylistTitle
        {
            set => _selectedPlaylistTitle = value;
        }

        public NavigatorTabType SelectedTab
        {
            set
            {
                _lastSelectedItemTab = value;
                // Changing the tab raises PlaylistSelected with the currently selected playlist
                // id, which may be null.
                PlaylistSelected?.Invoke(this, _selectedPlaylistId);
            }
        }

        public void SetCurrentKdaStoreItem(IScorePage scorePage, KdaStoreItem kdaStoreItem)
        {
            _scorePage = scorePage;
            _currentKdaStoreItem = kdaStoreItem;

            // Runs in the background without being awaited, so a failed preload surfaces nowhere
            // and this method returns before any image is cached.
            _ = Task.Run(
                async () =>
                {
                    // Precache the first few images so that preview mode
                    // already has some images to show when user enters AW.
                    var firstKdaImages = kdaStoreItem.KdaStoreParts.Take(2).ToList();
                    // The first two parts are preloaded again by the batch loop below, so they are
                    // requested twice.
                    await _scorePage.ImageProvider.PreloadAsync(firstKdaImages).ConfigureAwait(false);

                    // Start pre-caching all images
                    const int maxConcurrentOperations = 3;
                    var operations = new List<Task>();
                    for (var i = 0; i < kdaStoreItem.KdaStoreParts.Count; i++)
                    {
                        var image = kdaStoreItem.KdaStoreParts[i];
                        operations.Add(_scorePage.ImageProvider.PreloadAsync(new List<KdaStoreItemImage> { image }));
                        // Waits after every third image, or at the last image, so at most three
                        // single-image preloads run at once; with 7 parts that gives batches of 3,
                        // 3 and 1.
                        if (operations.Count == maxConcurrentOperations
                            || i == (kdaStoreItem.KdaStoreParts.Count - 1))
                        {
                            // The list is cleared after every wait, so it never holds more than
                            // three tasks and the Take branch passes along the same three.
                            var caller = operations.Count < maxConcurrentOperations
                                ? operations
                                : operations.Take(maxConcurrentOperations);
                            await Task.WhenAll(caller).ConfigureAwait(false);
                            operations.Clear();
                        }
                    }
                }
            ).ConfigureAwait(false);
        }

        public void StartPartsLoaderTask()
        {
            lock (_lockObject)
            {
                IsLoadingTaskCompleted = false;
                // Cancels the previous load before replacing its token source, so a load started
                // earlier stops at its next cancellation check instead of overwriting the new
                // results.
                _cts?.Cancel();
                _cts?.Dispose();
                _cts = new CancellationTokenSource();
                var cancellationToken = _cts.Token;

                // Fresh empty lists are set before the background work starts, so callers reading
                // the lists during a load see empty lists rather than the previous score's parts.
                EditionParts = new List<IPartModel>();
                PlaylistParts = new List<IPartModel>();

                _loadTask = Task.Run(
                    async () =>
                    {
                        // Uploaded items take their parts from the current store item only; no
                        // edition or playlist loading runs and IsLoadingTaskCompleted stays false
                        // on this path.
                        if (LinkType == LinkType.From_ForUploadsPlaylist ||
                            LinkType == LinkType.From_ForUploadsEditionPart)
                        {
                            PopulatePartsForUploads();
                            return;
                        }

                        var editionTask = LoadEditionPartsAsync(cancellationToken);
                        var playlistsTask = LoadPlaylistInfoAsync(
                            cancellationToken,
                            _operationLimit,
                            _lastSelectedItemTab
                        );

                        // Edition parts and playlist info load in parallel; playlist parts need
                        // the playlist info, so they load only after it reports success.
                        await Task.WhenAll(editionTask, playlistsTask).ConfigureAwait(false);
                        if (playlistsTask.Result)
                        {
                            await LoadPlaylistPartsAsync(cancellationToken).ConfigureAwait(false);
                        }

                        // Reached only when neither load throws; a fault or cancellation leaves
                        // the flag false.
                        IsLoadingTaskCompleted = true;
                    },
                    cancellationToken
                );
            }
        }

        private void PopulatePartsForUploads()
        {
            // With no store item or no parts, nothing is assigned and no loaded event fires, so
            // the lists stay as the empty lists set when the load started.
            if (_currentKdaStoreItem == null || !_currentKdaStoreItem.KdaStoreParts.Any())
            {
                return;
            }

            var parts = _currentKdaStoreItem.KdaStoreParts?.Select(
                            p => new DefaultPartModel
                            {
                                Image = p.Url
                            }
                        )
                        .Cast<IPartModel>()
                        .ToList() ??
                        new List<IPartModel>();

            if (LinkType == LinkType.From_ForUploadsPlaylist)
            {
                PlaylistParts = parts;
                // Setting index 0 also marks the first part as current; the index setters skip
                // marking when the index is out of range, for example when the list is empty.
                CurrentPlaylistPartIndex = 0;
                PlaylistPartsLoaded?.Invoke(this, true);
            }
            else
            {
                EditionParts = parts;
                CurrentEditionPartIndex = 0;
                EditionPartsLoaded?.Invoke(this, true);
            }
        }

        protected LinkType LinkType => _navigatorPopupOptions.LinkType;
    }
}
