using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using Akavache;
using FFImageLoading;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.ArtistOrPublisherWorktitleSection;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;
using Timer = Wellevia.ClientApp.Core.Utils.Timer;

namespace Wellevia.ClientApp.Core.ViewModels.Library
{
    public abstract partial class BaseLibraryTabViewModel<T> : MvxViewModel, ISearchableViewModel, ISkeletonSupportable where T : BaseModel
    {
        private readonly Lazy<Timer> _debounceTimer;
        /// <summary>
        /// Text for the case where a continuation token is still present when a sort or filter
        /// needs a fresh first page.
        /// </summary>
        private const string ErrorCTOKEN = "Continuation token shouldn't have value at this point. It should be null to get fresh data when sorting or filtering.";
        private readonly ILibraryService _libraryService;
        private readonly IMvxNavigationService _navigationService;
        private string _searchTerm;
        private bool _isSkeleton;
        private bool _isLibraryTabVisible;
        private T _entityModel;
        private CancellationTokenSource _searchCts;

        /// <summary>
        /// Milliseconds of quiet typing before the tab searches.
        /// </summary>
        private const int SearchDebounceDelay = 400;
        
        protected BaseLibraryTabViewModel(IModelState state, IMvxNavigationService navigationService, ILibraryService libraryService)
        {
            _navigationService = navigationService;
            _libraryService = libraryService;
            _debounceTimer = new Lazy<Timer>(() => new Timer());
            Id = state?.Id;

            ClearSearchFieldCommand = new MvxCommand(() => SearchTerm = string.Empty);

            // The entity's music and playlists; they fill once the entity is known.
            MusicSection = new WorktitleSection(AppResource.Music, pageViewModel => GetMusic(Id, pageViewModel), navigationService, libraryService);
            PlaylistsSection = new SectionViewModel(AppResource.Playlists);
        }

        protected abstract Task<PagedResultModel<PlaylistModel>> GetPlaylists(string id, PageViewModel pageViewModel);

        protected abstract Task<PagedResultModel<MusicItemModel>> GetMusic(string id, PageViewModel pageViewModel);

        /// <summary>
        /// The Id is saved to the bundle and read back from it, so it survives a restore of the
        /// view model.
        /// </summary>
        public string Id
        {
            get;
            private set;
        }

        public string Name { get; }

        public string TextHintResource { get; set; }

        public WorktitleSection MusicSection
        {
            get;
            private set;
        }

        public SectionViewModel PlaylistsSection
        {
            get;
            private set;
        }
        
        public string SearchTerm
        {
            get => _searchTerm;
            set
            {
                // Each change of the term restarts the debounce, so a search runs only after
                // typing pauses; the same term again starts no search.
                if (SetProperty(ref _searchTerm, value))
                    RestartSearchDebounce();
            }
        }
        
        public bool IHaveInternet { get; }

        /// <summary>
        /// The page shows either this library tab or the discover tab.
        /// </summary>
        public bool IsLibraryTabVisible
        {
            get => _isLibraryTabVisible;
            set
            {
                if (SetProperty(ref _isLibraryTabVisible, value))
                    RaisePropertyChanged(nameof(IsDiscoverTabVisible));
            }
        }

        public bool IsDiscoverTabVisible
        {
            get => !IsLibraryTabVisible;
            set => IsLibraryTabVisible = !value;
        }

        public IMvxCommand ClearSearchFieldCommand { get; }
        
        public bool IsSkeleton
        {
            get => _isSkeleton;
            set => SetProperty(ref _isSkeleton, value);
        }

        public void Populate(T entityModel)
        {
            _entityModel = entityModel;
            Id = entityModel?.Id ?? Id;

            // The search debounce is ready once there is an entity to search in.
            _ = _debounceTimer.Value;
            InitSections();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            // Only the Id is saved, and sections and search state are not.
            bundle.Data["Id"] = Id;
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            // This throws if the bundle has no "Id" entry.
            Id = state.Data["Id"];
        }

        /// <summary>
        /// Lists the first page of the entity's music and its playlists.
        /// </summary>
        private void InitSections()
        {
            _ = MusicSection.FilterBySearchTerm(CancellationToken.None);
            _ = LoadPlaylists(new PageViewModel());
        }

        /// <summary>
        /// The entity's playlists for the page options fill the playlists section; a failed request
        /// leaves it empty.
        /// </summary>
        private async Task LoadPlaylists(PageViewModel pageViewModel)
        {
            try
            {
                var playlists = await GetPlaylists(Id, pageViewModel);
                PlaylistsSection.Populate(playlists?.Items?.Select(playlist => new PlaylistInfoViewModel(playlist, _navigationService.NavigateToLink, _libraryService)));
            }
            catch (PlatformInvokeException)
            {
                PlaylistsSection.Clear();
            }
        }

        private void PrepareForRequest()
        {
            CompleteTask();
        }

        /// <summary>
        /// Ends the pending search, so its results no longer reach the tab.
        /// </summary>
        private void CompleteTask()
        {
            _searchCts?.Cancel();
            _searchCts = null;
        }

        /// <summary>
        /// Searches the entity's music and playlists for the term; a newer term cancels it.
        /// </summary>
        private async Task SearchAsync(CancellationToken token)
        {
            _searchCts = CancellationTokenSource.CreateLinkedTokenSource(token);
            var searchToken = _searchCts.Token;

            await Task.Delay(SearchDebounceDelay, searchToken);
            IsSkeleton = true;
            try
            {
                var pageViewModel = new PageViewModel { Filter = _searchTerm };
                MusicSection.ViewOptions = pageViewModel;
                await MusicSection.FilterBySearchTerm(searchToken);
                if (!searchToken.IsCancellationRequested)
                {
                    await LoadPlaylists(pageViewModel);
                }
            }
            finally
            {
                IsSkeleton = false;
            }
        }

        /// <summary>
        /// Music and playlist lists of a publisher are opened with the publisher link type, all
        /// others with the artist link type.
        /// </summary>
        private LinkType EntityLinkType => _entityModel is PublisherModel ? LinkType.Publisher : LinkType.Artist;

        private void RestartSearchDebounce()
        {
            // Until the timer has been created, a term change starts no search.
            if (!_debounceTimer.IsValueCreated) return;

            // Stopping before starting again resets the delay, so the wait counts from the latest
            // keystroke.
            _debounceTimer.Value.Cancel();
            
            // The pending task is completed before the next search starts.
            PrepareForRequest();

            _debounceTimer.Value.Reset(SearchDebounceDelay, SearchAsync);
        }

        private async void CreateNew()
        {
            // Without a connection the error is reported and no navigation takes place.
            if (!Mvx.IoCProvider.Resolve<IConnectivitySettings>().IsConnected)
            {
                await Mvx.IoCProvider.Resolve<Services.IDialogService>().ShowError(Localization.Default.GetText("OfflineState_YouAreOffline"));
                return;
            }
            
            CompleteTask();
            
            await Mvx.IoCProvider.Resolve<Services.IPlaylistService>().CreatePlaylist();
        }

        private async void ExpandPlaylists()
        {
            CompleteTask();
            // This short delay lets the completed task settle before the filter changes.
            await Task.Delay(50);

            await _navigationService.Navigate<LibraryPlaylistsViewModel, NavLink>(new LibraryPlaylistsNavLink(Id, EntityLinkType, Name));
        }
        
        private async void ExpandMusic()
        {
            CompleteTask();
            await Task.Delay(50);

            // Publishers list works rather than music, so their list is opened with the
            // publisher link type.
            await _navigationService.Navigate<LibraryMusicViewModel, NavLink>(new LibraryMusicNavLink(Id, EntityLinkType, Name));
        }
    }
}
