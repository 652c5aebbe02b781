using System.Diagnostics.CodeAnalysis;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Infrastructure.Constants;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// View model to provide data for Artist details page
    /// </summary>
    public class ArtistViewModel : AppViewModel, ISkeletonSupportable
    {
        private readonly IPlatformInvoke<IArtistApi> _artistPlatform;
        private readonly ILibraryService _libraryService;

        public ArtistModel Artist { get; private set; }

        public ArtistDiscoverViewModel DiscoveryModel { get; private set; }

        public ArtistLibraryViewModel LibraryModel { get; private set; }

        public string Name { get; }

        public string Description { get; }

        public bool DiscoveryAvailable { get; }

        public string Followers { get; }

        public string Cover { get; private set; }

        public string HeaderCover { get; private set; }

        public IMvxCommand FollowCommand { get; private set; }

        public IMvxCommand ShowBioCommand { get; private set; }

        private bool _isSkeleton;

        /// <summary>
        /// Write-only so the view can switch the skeleton placeholder; the equality check avoids
        /// raising PropertyChanged when nothing changed.
        /// </summary>
        public bool IsSkeleton
        {
            set
            {
                if (_isSkeleton == value)
                    return;

                _isSkeleton = value;
                RaisePropertyChanged(() => IsSkeleton);
            }
        }

        private bool _isInitialized;

        #region Prepare

        public override void Prepare(NavLink link)
        {
            RemoteLinkObject = new RemoteLink(link);
        }

        #endregion

        #region Model State

        protected override void SaveModelState(IMvxBundle bundle)
        {
            base.SaveModelState(bundle);
            // Stored under the same "Artist" key that ReloadModelState reads back.
            bundle.Data["Artist"] = TransientModelState.ToStateValue(Artist);
        }

        protected override void ReloadModelState(IMvxBundle bundle)
        {
            base.ReloadModelState(bundle);

            // Runs only once per instance: a bundle arriving after initialization, or a missing
            // bundle, leaves the current artist untouched.
            if (_isInitialized || bundle?.Data == null)
                return;

            var artistData = bundle.Data["Artist"];

            // An empty or missing "Artist" entry keeps Artist null, yet the model still counts as
            // initialized, so later reloads are ignored.
            if (!string.IsNullOrEmpty(artistData))
            {
                // Rebuilding the tabs and header from the restored artist is what lets the page
                // come back after state restore without a fresh load.
                Artist = TransientModelState.FromStateValue<ArtistModel>(artistData);
                PopulateInfo();
            }

            _isInitialized = true;
        }

        #endregion

        #region Populate Info

        /// <summary>
        /// Tabs are built before the header notifications, so bindings that react to the header
        /// already find the tab models in place.
        /// </summary>
        private void PopulateInfo()
        {
            InitializeTabs();
            NotifyHeaderChanged();
        }

        /// <summary>
        /// Each call creates new tab models for the current artist; with no artist, the previous
        /// tabs stay as they are.
        /// </summary>
        private void InitializeTabs()
        {
            if (Artist == null)
                return;

            var discoverModel = ArtistDiscoverViewModel.Create(Artist);
            DiscoveryModel = discoverModel;

            LibraryModel = new ArtistLibraryViewModel(Artist.Id, _libraryService);
        }

        /// <summary>
        /// Only the header values that can change are raised; Description and DiscoveryAvailable
        /// are not notified here.
        /// </summary>
        private void NotifyHeaderChanged()
        {
            if (Artist == null)
                return;

            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(Followers));
            RaisePropertyChanged(nameof(Cover));
            RaisePropertyChanged(nameof(HeaderCover));
        }

        #endregion
    }
}
