/*
 * Keeps the score viewer's navigator lists and which entry in each is current: the parts of the
 * open part's edition, the user's playlists and the parts of a chosen playlist. A caller first
 * hands over the page and stored item with SetCurrentKdaStoreItem. StartPartsLoaderTask then
 * cancels any earlier run and loads edition parts and playlists side by side, then the chosen
 * playlist's parts; an upload gets a single part instead. Each load replaces its list, recomputes
 * the current index and reports through a loaded event with true or false. Picking an entry runs
 * OpenPartAsync or SelectPlaylistAsync, which reopen the page or reload playlist parts through the
 * same loaders. Selection, tab and autoplay state are held here and partly mirrored into the popup
 * options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Services.PreviewScore;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;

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

        /// <summary>
        /// Shared options object: LinkType is read from it, and the tab and playlist selection are
        /// written back to it.
        /// </summary>
        private readonly NavigatorPopupOptions _navigatorPopupOptions;
        /// <summary>
        /// Guards only the start of a loader run in StartPartsLoaderTask.
        /// </summary>
        private readonly object _lockObject;

        /// <summary>
        /// Page that picked parts open in; while it is null, OpenPartAsync prepares settings but
        /// opens nothing.
        /// </summary>
        private IScorePage _scorePage;
        /// <summary>
        /// Item the open part was loaded from; its Id drives the edition lookup and IsCurrentPart.
        /// </summary>
        private KdaStoreItem _currentKdaStoreItem;
        /// <summary>
        /// Result of the last edition lookup; IsCurrentPart matches parts against its instrument.
        /// </summary>
        private InstrumentEditionModel _instrumentEditionModel;
        /// <summary>
        /// Source of the latest loader run's token; replaced on each start, and later selections
        /// and tab loads reuse its token.
        /// </summary>
        private CancellationTokenSource _cts;
        private Task _loadTask;
        /// <summary>
        /// Last chosen tab; decides whether CurrentPartIndex reports the playlist or the edition
        /// index.
        /// </summary>
        private NavigatorTabType _lastSelectedItemTab;
        private bool _isLoadingTaskCompleted;
        private int _editionPartIndex;
        private int _playlistPartIndex;
        private bool _isAutoplayEditionParts;
        private bool _isAutoplayPlaylistParts;
        private string _selectedPlaylistId;
        private string _selectedPlaylistTitle;

        /// <summary>
        /// Most playlists the navigator lists at once.
        /// </summary>
        private readonly int _operationLimit = 50;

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

            // The constructor subscribes first, so these handlers run before any added later
            // whenever the events are raised.
            ScorePageOpening += OnScorePageOpening;
            NavigatingToPricing += OnNavigatingToPricing;

            _lockObject = new object();
        }

        private void OnScorePageOpening(object sender, ScoreOpenInfoModel e)
        {
            // Every opening clears the completed flag and raises its event; only a preview or an
            // opening without info also drops autoplay and the playlist selection, so a part
            // opened from a playlist keeps them.
            IsLoadingTaskCompleted = false;
            if (e == null || e.LinkType == LinkType.Preview)
            {
                IsAutoplayEditionParts = false;
                IsAutoplayPlaylistParts = false;
                SelectedPlaylistId = null;
                SelectedPlaylistTitle = null;
            }
        }

        private void OnNavigatingToPricing(object sender, bool e)
        {
            // True stops autoplay through edition parts; playlist autoplay is left as it is.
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
        /// <summary>
        /// Both autoplay setters raise this one event with the new value, so a handler can't tell
        /// which list changed.
        /// </summary>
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
                // The part at the index is marked current, every other part not; an out-of-range or
                // negative index marks none.
                for (var index = 0; EditionParts != null && index < EditionParts.Count; index++)
                {
                    EditionParts[index].IsCurrentOpened = index == value;
                }
            }
        }

        public int CurrentPlaylistPartIndex
        {
            get => _playlistPartIndex;
            private set
            {
                _playlistPartIndex = value;
                // Same rule as the edition index: the loop skips a null list, and -1 (FindIndex's
                // result for no match) marks nothing.
                for (var index = 0; PlaylistParts != null && index < PlaylistParts.Count; index++)
                {
                    PlaylistParts[index].IsCurrentOpened = index == value;
                }
            }
        }

        /// <summary>The edition's parts; empty until the loader has them, so a navigator opened as the score opens lists none yet.</summary>
        public IList<IPartModel> EditionParts { get; private set; } = new List<IPartModel>();

        /// <summary>
        /// Null until a loader run or NavigationRequested sets it, unlike the other two lists.
        /// </summary>
        public IList<IPartModel> PlaylistParts { get; private set; }

        /// <summary>The user's playlists; empty until the loader has them (an upload's loader loads none).</summary>
        public IList<PlaylistInfoViewModel> Playlists { get; private set; } = new List<PlaylistInfoViewModel>();

        /// <summary>
        /// Write-only: the value is stored and announced through OnAutoplayChanged.
        /// </summary>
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

        /// <summary>
        /// Records the tab and raises PlaylistSelected with the selected playlist id, which is null
        /// while none is chosen.
        /// </summary>
        public NavigatorTabType SelectedTab
        {
            set
            {
                _lastSelectedItemTab = value;
                PlaylistSelected?.Invoke(this, _selectedPlaylistId);
            }
        }

        /// <summary>
        /// Must come before StartPartsLoaderTask: the loaders read this item's Id, and an upload's
        /// single part is built from it.
        /// </summary>
        public void SetCurrentKdaStoreItem(IScorePage scorePage, KdaStoreItem kdaStoreItem)
        {
            _scorePage = scorePage;
            _currentKdaStoreItem = kdaStoreItem;
        }

        public void StartPartsLoaderTask()
        {
            lock (_lockObject)
            {
                IsLoadingTaskCompleted = false;
                // Cancelling the previous run makes it throw at its next cancellation check, so a
                // run still awaiting the platform doesn't replace this run's lists.
                _cts?.Cancel();
                _cts?.Dispose();
                _cts = new CancellationTokenSource();
                var cancellationToken = _cts.Token;

                // Fresh empty lists show nothing until this run fills them; the index setters
                // later mark parts in these new lists.
                EditionParts = new List<IPartModel>();
                PlaylistParts = new List<IPartModel>();

                // Passing the token to Task.Run also keeps a run that was cancelled before it
                // started from running at all.
                _loadTask = Task.Run(
                    async () =>
                    {
                        if (LinkType == LinkType.UploadInPlaylist ||
                            LinkType == LinkType.Uploads)
                        {
                            // An upload has no edition: the part opened before it is no longer current.
                            _instrumentEditionModel = null;
                            PopulatePartsForUploads();
                            return;
                        }

                        // Both loads start before either is awaited; playlist parts wait for both
                        // and load only when the playlists reported true.
                        var editionTask = LoadEditionPartsAsync(cancellationToken);
                        var playlistsTask = LoadPlaylistInfoAsync(
                            cancellationToken,
                            _operationLimit,
                            _lastSelectedItemTab
                        );

                        await Task.WhenAll(editionTask, playlistsTask).ConfigureAwait(false);
                        if (playlistsTask.Result)
                        {
                            await LoadPlaylistPartsAsync(cancellationToken).ConfigureAwait(false);
                        }

                        // Reached only when no load threw; a cancelled run leaves the flag false,
                        // since the loaders don't catch OperationCanceledException.
                        IsLoadingTaskCompleted = true;
                    },
                    cancellationToken
                );
            }
        }

        private void PopulatePartsForUploads()
        {
            // Without a stored item, both lists stay empty and no loaded event is raised.
            if (_currentKdaStoreItem == null)
            {
                return;
            }

            var parts = new List<IPartModel> { new UploadPartModel(_currentKdaStoreItem) };

            // An upload opened from a playlist fills the playlist list and any other upload fills
            // the edition list; index 0 marks the single part current.
            if (LinkType == LinkType.UploadInPlaylist)
            {
                PlaylistParts = parts;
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

        /// <summary>
        /// Any tab other than Playlists reports the edition index.
        /// </summary>
        public int CurrentPartIndex => _lastSelectedItemTab == NavigatorTabType.Playlists
            ? CurrentPlaylistPartIndex
            : CurrentEditionPartIndex;

        public async Task NavigationTabChanged(NavigatorTabType tab)
        {
            SelectedTab = tab;
            // The tab is mirrored into the popup options, as the playlist selection is.
            _navigatorPopupOptions.SelectedTab = tab;
            // Lazy load only when a playlist is chosen and its list exists but is empty; a null
            // list skips it, and without a loader run the token falls back to None.
            if (tab == NavigatorTabType.Playlists && _selectedPlaylistId != null && PlaylistParts?.Count == 0)
            {
                await LoadPlaylistPartsAsync(_cts?.Token ?? CancellationToken.None);
            }
        }

        /// <summary>
        /// Back from a playlist's parts to the list of playlists.
        /// </summary>
        public void NavigationRequested()
        {
            SelectedPlaylistId = null;
            SelectedPlaylistTitle = null;
            _navigatorPopupOptions.SelectedPlaylistId = null;
            _navigatorPopupOptions.SelectedPlaylistTitle = null;
            PlaylistParts = new List<IPartModel>();
            // Raised with true so listeners redraw with the empty list; the current playlist index
            // is left as it was.
            PlaylistPartsLoaded?.Invoke(this, true);
        }

        /// <summary>
        /// Opens a part picked in the navigator in the page as the viewer opens a link (its settings
        /// and stored item prepared, so it is kept and named as that part), lists the parts of its
        /// edition and marks it current; an item that is no part (an edition) opens what its link names.
        /// </summary>
        private async Task OpenPartAsync(ScoreOpenInfoModel openInfo)
        {
            // Raised first, so its handlers clear the completed flag (and, for a preview, autoplay
            // and selection) before anything opens.
            ScorePageOpening?.Invoke(this, openInfo);
            var link = new NavLink(openInfo.ResourceId, openInfo.LinkType);
            if (openInfo.LinkType == LinkType.Edition)
            {
                await _navigationService.NavigateToLink(link);
                return;
            }

            // Settings come from the container and are prepared by the mode manager and the
            // preview service before the page opens with their model's id.
            var settings = Mvx.IoCProvider.Resolve<KdaSettings>();
            await Mvx.IoCProvider.Resolve<IScoreViewerModeManager>().SetMode(link, settings);
            // A missing page or failed checks stop here, leaving the current item and the lists
            // untouched.
            if (_scorePage != null && await Mvx.IoCProvider.Resolve<IPreviewService>().PerformChecksAndPrepareScore(settings, link))
            {
                await _scorePage.Open(new ScoreOpenInfoModel(openInfo.LinkType, settings.Model.Id));
                // Set after Open so the edition reload and IsCurrentPart match the newly opened
                // item.
                _currentKdaStoreItem = settings.Model;
                await LoadEditionPartsAsync(_cts?.Token ?? CancellationToken.None);
                // The playlist list isn't reloaded, only its current mark moves: to -1 when the
                // part isn't in it or the list is null.
                CurrentPlaylistPartIndex = PlaylistParts?.ToList().FindIndex(IsCurrentPart) ?? -1;
            }
        }

        /// <summary>
        /// Whether a part's link names the open part: its stored item, or the part by its own or its version id.
        /// </summary>
        private bool IsCurrentPart(IPartModel part)
        {
            var id = part.ScoreOpenInfo.ResourceId;
            var instrument = _instrumentEditionModel?.Instrument;
            // && binds before ||, so a match on the stored item's id is enough; otherwise the part
            // must match the last looked-up instrument by Id, InstrumentRef or
            // InstrumentVersionRef.
            return id == _currentKdaStoreItem?.Id || instrument != null && (id == instrument.Id || id == instrument.InstrumentRef || id == instrument.InstrumentVersionRef);
        }

        private async Task SelectPlaylistAsync(PlaylistModel playlist)
        {
            // The selection is kept both here and in the popup options, and the event then carries
            // the playlist title.
            SelectedPlaylistId = playlist.Id;
            SelectedPlaylistTitle = playlist.Title;
            _navigatorPopupOptions.SelectedPlaylistId = playlist.Id;
            _navigatorPopupOptions.SelectedPlaylistTitle = playlist.Title;
            PlaylistSelected?.Invoke(this, playlist.Title);
            // Uses the latest loader run's token, so a newer StartPartsLoaderTask cancels this
            // load too.
            await LoadPlaylistPartsAsync(_cts?.Token ?? CancellationToken.None);
        }

        /// <summary>
        /// Parts of the edition the open part belongs to; the open part is marked current.
        /// </summary>
        private async Task LoadEditionPartsAsync(CancellationToken cancellationToken)
        {
            var instrumentId = _currentKdaStoreItem?.Id;
            // Without a stored item, failure is reported and the lists and last edition lookup
            // stay as they were.
            if (instrumentId == null)
            {
                EditionPartsLoaded?.Invoke(this, false);
                return;
            }

            try
            {
                // The lookup result is kept for IsCurrentPart, which playlist index matching also
                // relies on.
                _instrumentEditionModel = await _partsProvider.GetInstrumentEdition(instrumentId).ConfigureAwait(false);
                var edition = _instrumentEditionModel?.Edition;
                // A part with no edition yields an empty list, still reported as loaded, with
                // index -1.
                var parts = edition == null
                    ? new List<Wellevia.Platform.Contracts.Music.InstrumentModel>()
                    : await _partsProvider.GetParts(edition.Id, PartsSource.Edition).ConfigureAwait(false);
                // Checked after both awaits and before any assignment, so a cancelled run changes
                // nothing.
                cancellationToken.ThrowIfCancellationRequested();

                EditionParts = parts
                    .Select(part => (IPartModel) new PartViewModel(part, edition) { SelectHandler = OpenPartAsync })
                    .ToList();
                // A part is current when any of its three ids equals the stored item's id; for
                // example, an item whose id is a part's InstrumentVersionRef marks that part. No
                // match gives -1.
                CurrentEditionPartIndex = parts.ToList().FindIndex(part => part.Id == instrumentId || part.InstrumentRef == instrumentId || part.InstrumentVersionRef == instrumentId);
                EditionPartsLoaded?.Invoke(this, true);
            }
            catch (PlatformInvokeException exception)
            {
                // Only platform failures are caught and reported as false; cancellation and other
                // exceptions leave the method.
                _log.ErrorException($"Loading the parts of {instrumentId} failed", exception);
                EditionPartsLoaded?.Invoke(this, false);
            }
        }

        /// <summary>
        /// The user's playlists; true when they loaded.
        /// </summary>
        private async Task<bool> LoadPlaylistInfoAsync(CancellationToken cancellationToken, int limit, NavigatorTabType selectedTab)
        {
            // Without a profile user id, the list empties, and false keeps StartPartsLoaderTask
            // from loading playlist parts.
            var userId = _userProfileManager.Profile?.UserId;
            if (userId == null)
            {
                Playlists = new List<PlaylistInfoViewModel>();
                PlaylistsLoaded?.Invoke(this, false);
                return false;
            }

            try
            {
                // One page of at most limit playlists is requested, so playlists beyond it aren't
                // listed.
                var result = await _userProfilePlatform.Invoke(api => api.GetPlaylistsPaged(userId, new PageViewModel { PageSize = limit })).ConfigureAwait(false);
                cancellationToken.ThrowIfCancellationRequested();

                var libraryService = Mvx.IoCProvider.Resolve<ILibraryService>();
                // A null result still counts as loaded, with no playlists; each entry's callback
                // ignores its link argument and selects its own playlist.
                Playlists = (result?.Items ?? new List<PlaylistModel>())
                    .Select(playlist => new PlaylistInfoViewModel(playlist, link => SelectPlaylistAsync(playlist), libraryService))
                    .ToList();
                // selectedTab serves only this trace line.
                _log.Trace($"{Playlists.Count} playlists loaded for the {selectedTab} tab");
                PlaylistsLoaded?.Invoke(this, true);
                return true;
            }
            catch (PlatformInvokeException exception)
            {
                _log.ErrorException("Loading the playlists failed", exception);
                PlaylistsLoaded?.Invoke(this, false);
                return false;
            }
        }

        /// <summary>
        /// Parts of the selected playlist, in the playlist's order; none while no playlist is chosen.
        /// </summary>
        private async Task LoadPlaylistPartsAsync(CancellationToken cancellationToken)
        {
            // Read once, so the request and the error log name the same playlist even if the
            // selection changes during the await.
            var playlistId = _selectedPlaylistId;
            if (playlistId == null)
            {
                // No selection isn't a failure: an empty list is reported with true.
                PlaylistParts = new List<IPartModel>();
                PlaylistPartsLoaded?.Invoke(this, true);
                return;
            }

            try
            {
                var items = await _playlistPlatform.Invoke(api => api.GetItems(playlistId)).ConfigureAwait(false)
                            ?? new List<PlaylistItemModel>();
                cancellationToken.ThrowIfCancellationRequested();

                // position is each item's zero-based place in the returned order; the third item,
                // for example, gets 2.
                PlaylistParts = items
                    .Select((item, position) => (IPartModel) new PlaylistPartModel(item, position) { SelectHandler = OpenPartAsync })
                    .ToList();
                // -1 when the open part isn't in this playlist.
                CurrentPlaylistPartIndex = PlaylistParts.ToList().FindIndex(IsCurrentPart);
                PlaylistPartsLoaded?.Invoke(this, true);
            }
            catch (PlatformInvokeException exception)
            {
                _log.ErrorException($"Loading the parts of playlist {playlistId} failed", exception);
                PlaylistPartsLoaded?.Invoke(this, false);
            }
        }
    }
}
