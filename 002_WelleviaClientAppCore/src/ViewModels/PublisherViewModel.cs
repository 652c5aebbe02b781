using System;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Services.Navigation;
using Wellevia.Platform.Contracts;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Visitors;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Localization;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class PublisherViewModel : AppViewModel, ISkeletonSupportable
    {
        #region Fields

        public const string BundleKeyModelState = "_modelState";
        public const string BundleKeyActiveView = "_activeView";

        private readonly ILibraryService _libraryService;
        private readonly IPlatformInvoke<IPublisherApi> _publisherPlatform;
        private PublisherModel _publisher;
        private bool _isSkeleton;

        #endregion

        #region Properties

        public PublisherDiscoverViewModel DiscoveryModel { get; private set; }

        public PublisherLibraryViewModel LibraryModel { get; private set; }

        public string Name => _publisher?.Name;

        public string Description
        {
            get
            {
                var desciption = _publisher?.Description ?? TranslationSource.Instance.GetText("PublisherEmptyPage");
                // A null description falls back to the translated empty-page text. Text longer
                // than 50 characters is cut to 50 plus "...", so an 80-character text shows 53
                // characters.
                return desciption.Length > 50 ? $"{desciption.Substring(0, 50)}..." : desciption;
            }
        }

        public string Folowers => TranslationSource.Instance.GetText("followers");

        public string Cover { get; set; }

        public string HeaderCover { get; set; }

        /// <summary>
        /// The dialog receives the already truncated Description.
        /// </summary>
        public MvxAsyncCommand ShowFullDescriptionCommand
        {
            get => new MvxAsyncCommand(async () => 
                {
                    var result = await _dialog.TriggerDialog(new DescriptionViewModel(Description));
                });
        }

        public bool DiscoveryAvailable { get; }

        public string ActiveViewTag { get; set; }

        public IMvxCommand FollowCommand { get; private set; }

        public bool IsSkeleton { get => _isSkeleton; set => SetProperty(ref _isSkeleton, value); }

        #endregion

        #region Overrides

        /// <summary>
        /// _publisher must be set first because PopulateInfo and InitializeTabs both read it. A
        /// link that is not a PublisherModel leaves it null.
        /// </summary>
        public override void Prepare(NavLink link)
        {
            _publisher = link as PublisherModel;

            PopulateInfo();

            InitializeTabs();
        }

        /// <summary>
        /// The publisher is stored as JSON under BundleKeyModelState. The active tab is stored only
        /// when its tag is non-empty.
        /// </summary>
        protected override void SaveModelState(IMvxBundle bundle)
        {
            base.SaveModelState(bundle);
            if (_publisher != null)
            {
                var serializedData = JsonObjectSerializer.Instance.Serialize(this._publisher);
                this.LoggingService.LogInformation($"PublisherViewModel StoreReload - bundle.Data length {serializedData.Length}");
                this.LoggingService.LogInformation($"PublisherViewModel StoreReload - bundle.Data {serializedData}");

                bundle.Data[BundleKeyModelState] = serializedData;
            }

            if (!String.IsNullOrEmpty(ActiveViewTag))
            {
                this.LoggingService.LogInformation($"PublisherViewModel StoreReload - bundle.Data {ActiveViewTag}");
                bundle.Data[BundleKeyActiveView] = ActiveViewTag;
            }
            else
            {
                this.LoggingService.LogWarning($"PublisherViewModel - ActiveViewTag is empty");
            }
        }

        /// <summary>
        /// The active view tag is restored only when publisher data was found in the bundle.
        /// </summary>
        protected override void ReloadModelState(IMvxBundle bundle)
        {
            base.ReloadModelState(bundle);
            bundle.Data.TryGetValue(BundleKeyModelState, out var serializedPublisherData);

            if (serializedPublisherData != null)
            {
                this.LoggingService.LogInformation($"PublisherViewModel RestoreReload- bundle.Data length {serializedPublisherData.Length}");
                this.LoggingService.LogInformation($"PublisherViewModel RestoreReload - bundle.Data {ActiveViewTag}");

                _publisher = JsonObjectSerializer.Instance.Deserialize<PublisherModel>(serializedPublisherData);
                bundle.Data.TryGetValue(BundleKeyActiveView, out var activeViewTag);
                this.ActiveViewTag = activeViewTag;
            }
            else
            {
                this.LoggingService.LogWarning($"PublisherViewModel No bundle.Data found");
            }
        }

        #endregion

        #region Service

        /// <summary>
        /// async void, so Prepare can return before it completes. IsSkeleton stays true only while
        /// the platform call runs. A null model is routed to exception handling. Otherwise the
        /// header fields are set and every property is re-raised.
        /// </summary>
        async void PopulateInfo()
        {
            PublisherModel model;
            Exception exception = null;
            if (this._publisher != null)
            {
                this.LoggingService.LogInformation($"PublisherViewModel boke PopulateInfo state from prepared obkect - PublisherId {this._publisher.PublisherId}");
                model = this._publisher;
                exception = null;
            }
            else
            {
                try
                {
                    this.IsSkeleton = true;
                    model = await this._publisherPlatform.InVainAsync(o => o.GetById(_publisher.PublisherId));
                }
                catch (PlatformInvokeException e)
                {
                    model = null;
                    exception = e;
                }
                this.IsSkeleton = false;
            }
            this._publisher = model;

            switch ((model, exception))
            {
                case (null, PlatformInvokeException pex):
                    await this.ManageExcetionAsync(pex);
                    break;
                case (null, _):
                    await this.ManageExcetionAsync(exception);
                    break;
                default:
                    this.NotifyHeaderChanged();
                    this.Cover = model.Logo;
                    this.HeaderCover = model.Cover;
                    this.FollowCommand = new MvxCommand(()=>{ });
                    this.RaiseAllPropertiesChanged();
                    break;
            }
        }

        /// <summary>
        /// The body is empty; the attributes drive the change notifications.
        /// </summary>
        [NotifyChanges(nameof(Name))]
        [NotifyChanges(nameof(HeaderCover))]
        private void NotifyHeaderChanged()
        {
            return;
        }

        /// <summary>
        /// The library tab receives _publisher as it is at this call.
        /// </summary>
        void InitializeTabs()
        {
            this.LibraryModel = new PublisherLibraryViewModel(this._navigationService, this._libraryService, this.LoggingService, _publisher);
            this.DiscoveryModel = new PublisherDiscoverViewModel(this._navigationService, null, null);

        }

        #endregion
    }
}
