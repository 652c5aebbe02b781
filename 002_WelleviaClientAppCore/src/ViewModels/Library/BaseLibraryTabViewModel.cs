using System;
using System.Threading.Tasks;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using Akavache;
using FFImageLoading;
using FFImageLoading.Config;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Services.Music;
using Wellevia.ClientApp.Core.Services.Workstitle;
using Wellevia.ClientApp.Core.ViewModels.ArtistOrPublisherWorktitleSection;
using Wellevia.ClientApp.Core.ViewModels.WorktitleMetadata;
using Wellevia.ClientApp.ScoreViewer.Core.ViewModels;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Platform.Contracts.User;
using Wellevia.Shared;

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
        private T _entityModel;
        
        protected BaseLibraryTabViewModel(IModelState state, IMvxNavigationService navigationService, ILibraryService libraryService)
        {
            _navigationService = navigationService;
            _libraryService = libraryService;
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
            set
            {
                // Each change of the term restarts the debounce, so a search runs only after
                // typing pauses.
                SetProperty(ref _searchTerm, value);

                RestartSearchDebounce();
            }
        }
        
        public bool IHaveInternet { get; }

        public IMvxCommand ClearSearchFieldCommand { get; }
        
        public bool IsSkeleton
        {
            set => SetProperty(ref _isSkeleton, value);
        }

        public void Populate(T entityModel)
        {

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

        private void InitSections()
        {
        }

        private void PrepareForRequest()
        {
            CompleteTask();
        }

        private void RestartSearchDebounce()
        {
            // Until the timer has been created, a term change starts no search.
            if (!_debounceTimer.IsValueCreated) return;

            // Stopping before starting again resets the delay, so the wait counts from the latest
            // keystroke.
            _debounceTimer.Value.Stop();
            
            // The pending task is completed before the next search starts.
            PrepareForRequest();

            _debounceTimer.Value.Start();
        }

        private async void CreateNew()
        {
            // Without a connection the error is reported and no navigation takes place.
            if (!NetworkUtils.HasInternetConnection())
            {
                ProgressReporter.SetError();
                return;
            }
            
            CompleteTask();
            
            var link = new NavLink(NavLink.NavLinkType.CreateNew, Id);

            await PageNavigationService.MakeTransition(this, link);
        }

        private async void ExpandPlaylists()
        {
            CompleteTask();
            // This short delay lets the completed task settle before the filter changes.
            await Task.Delay(50);

            var length = Counters.GetLength(LinkType.Playlist, isEmpty: true);
            
            CurrentFilter = length;
        }
        
        private async void ExpandMusic()
        {
            CompleteTask();
            await Task.Delay(50);

            var type = LinkType.Music;

            // Publishers list works rather than music, so their counter length comes from
            // LinkType.Work.
            if(_entityModel is PublisherModel)
            {
                type = LinkType.Work;
            }

            var length = Counters.GetLength(type, isEmpty:true);
            
            CurrentFilter = length;
        }
    }
}
