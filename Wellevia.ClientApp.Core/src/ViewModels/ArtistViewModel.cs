/*
 * Loads an artist by the id in the navigation link, stores it in Artist, fills the discovery and
 * library tab models from it and then raises change notifications for the header bindings. Prepare
 * starts the load without awaiting it, and IsSkeleton is true while the platform call runs. A
 * PlatformInvokeException is logged and shown as a dialog. The artist is saved as JSON in the
 * state bundle and restored from it only when nothing has been loaded yet, which _isInitialized
 * tracks. Both the load path and the restore path end in PopulateInfo.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Newtonsoft.Json;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Content;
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
        private readonly IContentProvider _contentProvider;
        private readonly IContentViewModelFactory _contentViewModelFactory;
        private readonly IDialogService _dialog;
        private readonly IMvxLog _logger;

        public ArtistViewModel(IMvxNavigationService navigationService,
            IPlatformInvoke<IArtistApi> artistPlatform,
            ILibraryService libraryService,
            IContentProvider contentProvider,
            IContentViewModelFactory contentViewModelFactory,
            IDialogService dialogService,
            IMvxLogProvider logProvider)
            : base(navigationService)
        {
            _artistPlatform = artistPlatform;
            _libraryService = libraryService;
            _contentProvider = contentProvider;
            _contentViewModelFactory = contentViewModelFactory;
            _dialog = dialogService;
            _logger = logProvider.GetLogFor<ArtistViewModel>();

            // The biography opens in the description popup; following saves the artist to the
            // user's library.
            ShowBioCommand = new MvxAsyncCommand(() => _dialog.ShowPopup(new DescriptionViewModel(Name, Description)));
            // FollowCommand can run only while Artist is non-null. NotifyHeaderChanged calls
            // RaiseCanExecuteChanged once an artist arrives, so bound buttons re-query it then.
            // Artist?.Id is read when the command runs, not when it is built.
            FollowCommand = new MvxAsyncCommand(() => _libraryService.Add(new List<LinkModel> { new LinkModel { LinkType = LinkType.Artist, ResourceRef = Artist?.Id } }),
                () => Artist != null);

            // The tabs exist before the artist loads, so the page can show them at once; the
            // artist fills them.
            DiscoveryModel = new ArtistDiscoverViewModel(_navigationService, _contentProvider, _contentViewModelFactory);
            LibraryModel = new ArtistLibraryViewModel(null, _libraryService);
        }

        public ArtistModel Artist { get; private set; }

        public ArtistDiscoverViewModel DiscoveryModel { get; private set; }

        public ArtistLibraryViewModel LibraryModel { get; private set; }

        public string Name => Artist?.Name;

        public string Description => Artist?.Description;

        /// <summary>
        /// With no artist, or with ContentStrips null, the lifted comparison of a null int? with 0
        /// is false, so the tab reports unavailable.
        /// </summary>
        public bool DiscoveryAvailable => Artist?.ContentStrips?.Count > 0;

        /// <summary>
        /// With no artist, the null interpolates as an empty string, so the text starts with a
        /// space before the resource word.
        /// </summary>
        public string Followers => $"{Artist?.Followers} {AppResource.Followers}";

        public string Cover { get; private set; }

        public string HeaderCover { get; private set; }

        public IMvxCommand FollowCommand { get; private set; }

        public IMvxCommand ShowBioCommand { get; private set; }

        private bool _isSkeleton;

        public bool IsSkeleton
        {
            get => _isSkeleton;
            set
            {
                if (_isSkeleton == value)
                    return;

                _isSkeleton = value;
                RaisePropertyChanged(() => IsSkeleton);
            }
        }

        /// <summary>
        /// Set after a platform load succeeds and after any state reload has run. ReloadModelState
        /// checks it so that a restore does not overwrite a loaded artist or run twice.
        /// </summary>
        private bool _isInitialized;

        #region Prepare

        /// <summary>
        /// The link's id names the artist, which is loaded without awaiting; the page shows its
        /// skeleton until the artist arrives.
        /// </summary>
        public override void Prepare(NavLink link)
        {
            base.Prepare(link);
            // A null link or a null Id yields a null string, so LoadArtist returns at once and the
            // skeleton never shows.
            LoadArtist(link?.Id?.ToString());
        }

        private async void LoadArtist(string artistId)
        {
            if (string.IsNullOrEmpty(artistId))
                return;

            IsSkeleton = true;
            try
            {
                // Only PlatformInvokeException is handled below. If the call fails, Artist keeps
                // its previous value.
                Artist = await _artistPlatform.Invoke(api => api.Get(artistId));
                // Set before PopulateInfo, so a later ReloadModelState keeps this artist instead
                // of the saved copy.
                _isInitialized = true;
                PopulateInfo();
            }
            catch (PlatformInvokeException ex)
            {
                _logger.ErrorException("Failed to load artist {0}", ex, artistId);
                await ex.ShowDialogAsync(_dialog);
            }
            finally
            {
                // Runs on success and on failure alike, after the error dialog has been awaited,
                // so the skeleton always clears.
                IsSkeleton = false;
            }
        }

        #endregion

        #region Model State

        protected override void SaveModelState(IMvxBundle bundle)
        {
            base.SaveModelState(bundle);
            // Json.NET writes a null Artist as the text "null". On reload that text is non-empty,
            // deserializes back to null, and PopulateInfo then returns early in both of its steps.
            bundle.Data["Artist"] = JsonConvert.SerializeObject(Artist);
        }

        protected override void ReloadModelState(IMvxBundle bundle)
        {
            base.ReloadModelState(bundle);

            // Skips the restore when an artist is already loaded or when the bundle carries no
            // data.
            if (_isInitialized || bundle?.Data == null)
                return;

            var artistData = bundle.Data["Artist"];

            if (!string.IsNullOrEmpty(artistData))
            {
                Artist = JsonConvert.DeserializeObject<ArtistModel>(artistData);
                PopulateInfo();
            }

            // Set even when nothing was restored, so later reloads do nothing.
            _isInitialized = true;
        }

        #endregion

        #region Populate Info

        private void PopulateInfo()
        {
            // The tabs are filled before the header notifications are raised.
            InitializeTabs();
            NotifyHeaderChanged();
        }

        /// <summary>
        /// Fills the tabs with the current artist; with no artist, the tabs stay as they are.
        /// </summary>
        private void InitializeTabs()
        {
            if (Artist == null)
                return;

            var discoverModel = DiscoveryModel;
            discoverModel.Populate(Artist);

            LibraryModel.Populate(Artist);
        }

        /// <summary>
        /// Only the header values that can change are raised; DiscoveryAvailable is not notified
        /// here.
        /// </summary>
        private void NotifyHeaderChanged()
        {
            if (Artist == null)
                return;

            // Cover and HeaderCover take the same URL, and both are null when the artist has no
            // cover image.
            Cover = Artist.CoverImage?.Url;
            HeaderCover = Artist.CoverImage?.Url;
            FollowCommand.RaiseCanExecuteChanged();

            RaisePropertyChanged(nameof(Artist));
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(Description));
            RaisePropertyChanged(nameof(Followers));
            RaisePropertyChanged(nameof(Cover));
            RaisePropertyChanged(nameof(HeaderCover));
        }

        #endregion
    }
}
