/*
 * Drives a publisher's page: Prepare takes the publisher's id from the link and starts
 * PopulateInfo, which either reuses a publisher restored by ReloadModelState or fetches it from
 * the platform while IsSkeleton is true. Once a publisher is in hand, PopulateInfo sets the header
 * covers and FollowCommand, populates both tabs with it and raises every property. SaveModelState
 * and ReloadModelState keep the publisher as JSON, and the active tab's tag, in the bundle between
 * them. A load that yields no publisher ends in a dialog instead of tabs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Wellevia.Platform.Contracts;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class PublisherViewModel : AppViewModel, ISkeletonSupportable
    {
        #region Fields

        /// <summary>
        /// Keys under which SaveModelState stores, and ReloadModelState reads, the serialized
        /// publisher and the active tab's tag.
        /// </summary>
        public const string BundleKeyModelState = "_modelState";
        public const string BundleKeyActiveView = "_activeView";

        private readonly ILibraryService _libraryService;
        private readonly IPlatformInvoke<IPublisherApi> _publisherPlatform;
        private readonly IContentProvider _contentProvider;
        private readonly IContentViewModelFactory _contentViewModelFactory;
        private readonly IDialogService _dialog;
        private readonly IMvxLog _logger;
        /// <summary>
        /// Null until ReloadModelState or PopulateInfo sets it, which is why the properties below
        /// read it with a null-conditional.
        /// </summary>
        private PublisherModel _publisher;
        private string _publisherId;
        private bool _isSkeleton;

        #endregion

        #region Init

        public PublisherViewModel(IMvxNavigationService navigationService,
            IPlatformInvoke<IPublisherApi> publisherPlatform,
            ILibraryService libraryService,
            IContentProvider contentProvider,
            IContentViewModelFactory contentViewModelFactory,
            IDialogService dialogService,
            IMvxLogProvider logProvider)
            : base(navigationService)
        {
            _publisherPlatform = publisherPlatform;
            _libraryService = libraryService;
            _contentProvider = contentProvider;
            _contentViewModelFactory = contentViewModelFactory;
            _dialog = dialogService;
            _logger = logProvider.GetLogFor<PublisherViewModel>();

            // The tabs exist before the publisher loads, so the page can show them at once; the
            // publisher fills them.
            LibraryModel = new PublisherLibraryViewModel(_navigationService, _libraryService, null);
            DiscoveryModel = new PublisherDiscoverViewModel(_navigationService, _contentProvider, _contentViewModelFactory);
        }

        #endregion

        #region Properties

        public PublisherDiscoverViewModel DiscoveryModel { get; private set; }

        public PublisherLibraryViewModel LibraryModel { get; private set; }

        public PublisherModel Publisher => _publisher;

        public string Name => _publisher?.Name;

        public string Description
        {
            get
            {
                // A missing description falls back to the localized empty-page text; anything over
                // 50 characters is cut to its first 50 plus "...", so 80 characters show as 53.
                var desciption = _publisher?.Description ?? Localization.Default.GetText("PublisherEmptyPage");
                return desciption.Length > 50 ? $"{desciption.Substring(0, 50)}..." : desciption;
            }
        }

        /// <summary>
        /// Before the publisher loads, the count is empty and only the localized label shows.
        /// </summary>
        public string Folowers => $"{_publisher?.Followers} {Localization.Default.GetText("Followers")}";

        public string Cover { get; set; }

        public string HeaderCover { get; set; }

        public MvxAsyncCommand ShowFullDescriptionCommand
        {
            // A new command is built on every read.
            get => new MvxAsyncCommand(async () => 
                {
                    var result = await _dialog.ShowPopup(new DescriptionViewModel(Name, Description));
                });
        }

        /// <summary>
        /// A lifted comparison: a null publisher or strip list gives false, as does an empty list.
        /// </summary>
        public bool DiscoveryAvailable => _publisher?.ContentStrips?.Count > 0;

        public string ActiveViewTag { get; set; }

        public IMvxCommand FollowCommand { get; private set; }

        public bool IsSkeleton { get => _isSkeleton; set => SetProperty(ref _isSkeleton, value); }

        #endregion

        #region Overrides

        /// <summary>
        /// The link's id names the publisher; PopulateInfo loads it and then builds the tabs.
        /// </summary>
        public override void Prepare(NavLink link)
        {
            base.Prepare(link);
            // A missing link or id leaves the id null; it is read only when no restored publisher
            // exists.
            _publisherId = link?.Id?.ToString();

            // PopulateInfo is async void, so Prepare returns before the publisher has loaded.
            PopulateInfo();
        }

        protected override void SaveModelState(IMvxBundle bundle)
        {
            base.SaveModelState(bundle);
            // Nothing is stored before the publisher has loaded.
            if (_publisher != null)
            {
                var serializedData = JsonConvert.SerializeObject(this._publisher);
                this._logger.Info($"PublisherViewModel StoreReload - bundle.Data length {serializedData.Length}");
                this._logger.Info($"PublisherViewModel StoreReload - bundle.Data {serializedData}");

                bundle.Data[BundleKeyModelState] = serializedData;
            }

            if (!String.IsNullOrEmpty(ActiveViewTag))
            {
                this._logger.Info($"PublisherViewModel StoreReload - bundle.Data {ActiveViewTag}");
                bundle.Data[BundleKeyActiveView] = ActiveViewTag;
            }
            else
            {
                this._logger.Warn($"PublisherViewModel - ActiveViewTag is empty");
            }
        }

        protected override void ReloadModelState(IMvxBundle bundle)
        {
            base.ReloadModelState(bundle);
            // A missing key leaves the value null, which takes the warning branch.
            bundle.Data.TryGetValue(BundleKeyModelState, out var serializedPublisherData);

            if (serializedPublisherData != null)
            {
                this._logger.Info($"PublisherViewModel RestoreReload- bundle.Data length {serializedPublisherData.Length}");
                this._logger.Info($"PublisherViewModel RestoreReload - bundle.Data {ActiveViewTag}");

                _publisher = JsonConvert.DeserializeObject<PublisherModel>(serializedPublisherData);
                // The tab tag is restored only together with the publisher.
                bundle.Data.TryGetValue(BundleKeyActiveView, out var activeViewTag);
                this.ActiveViewTag = activeViewTag;
            }
            else
            {
                this._logger.Warn($"PublisherViewModel No bundle.Data found");
            }
        }

        #endregion

        #region Service

        async void PopulateInfo()
        {
            PublisherModel model;
            Exception exception = null;
            // A restored publisher is used as is, with no request and no skeleton.
            if (this._publisher != null)
            {
                this._logger.Info($"PublisherViewModel boke PopulateInfo state from prepared obkect - PublisherId {this._publisher.Id}");
                model = this._publisher;
                exception = null;
            }
            else
            {
                try
                {
                    // The skeleton shows while the request runs and is cleared after a success or
                    // a PlatformInvokeException.
                    this.IsSkeleton = true;
                    model = await this._publisherPlatform.Invoke(o => o.Get(_publisherId));
                }
                catch (PlatformInvokeException e)
                {
                    model = null;
                    exception = e;
                }
                this.IsSkeleton = false;
            }
            // Stored even when null, so a failed load leaves no publisher.
            this._publisher = model;

            switch ((model, exception))
            {
                // Tuple patterns: a platform failure shows that exception's own dialog.
                case (null, PlatformInvokeException pex):
                    await pex.ShowDialogAsync(_dialog);
                    break;
                // Reached when the request returned null without throwing, so exception is null
                // and the localized empty-page text is shown.
                case (null, _):
                    await _dialog.ShowError(exception?.Message ?? Localization.Default.GetText("PublisherEmptyPage"));
                    break;
                default:
                    // RaiseAllPropertiesChanged below raises every property again once covers,
                    // command and tabs are set.
                    this.NotifyHeaderChanged();
                    this.Cover = model.CoverImage?.Url;
                    this.HeaderCover = model.CoverImage?.Url;
                    // Following saves the publisher to the user's library.
                    this.FollowCommand = new MvxAsyncCommand(() => _libraryService.Add(new List<LinkModel> { new LinkModel { LinkType = LinkType.Publisher, ResourceRef = model.Id } }));
                    // Runs after _publisher was assigned above, since InitializeTabs passes
                    // _publisher to both tabs.
                    this.InitializeTabs();
                    this.RaiseAllPropertiesChanged();
                    break;
            }
        }

        /// <summary>
        /// Raises the header values that change with the loaded publisher.
        /// </summary>
        private void NotifyHeaderChanged()
        {
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(HeaderCover));
        }

        void InitializeTabs()
        {
            // Both tabs get the same publisher; DiscoveryModel.Populate returns before its strips
            // load and reports through its DiscoveryLoaded event.
            this.LibraryModel.Populate(_publisher);
            this.DiscoveryModel.Populate(_publisher);

        }

        #endregion
    }
}
