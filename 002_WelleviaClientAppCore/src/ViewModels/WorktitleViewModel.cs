using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Commands;
using Wellevia.ClientApp.Core.Contracts.Factories;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Collections;
using Wellevia.ClientApp.Core.Configuration.LinkParameters;
using Wellevia.ClientApp.Core.Models.Messages;
using Wellevia.ClientApp.Core.Models.Printing;
using Wellevia.ClientApp.Core.Persistence.Interfaces;
using Wellevia.ClientApp.Core.Services.Analytics;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Services.Wellevia.Music;
using Wellevia.ClientApp.Core.Services.PreviewScore;
using Wellevia.ClientApp.Core.Services.Printing;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.ContentStrips.ContentStripFactory;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Print;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Contracts.ViewModels;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.Platform.Contracts.User;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class WorktitleViewModel : AppViewModel, ISkeletonSupportable
    {
        internal readonly IPlatformInvoke<IEditionApi> _editionPlatform;
        internal readonly IPlatformInvoke<IPublisherApi> _publisherPlatform;
        protected NavLink _link;
        private const string _modelStateKey = "_modelState";
        private const string _linkStateKey = "_linkState";

        private readonly IPrintPaymentService _printPaymentService;
        private readonly IContentViewModelFactory _contentViewModelFactory;
        private readonly ILibraryService _libraryService;
        private readonly IWebPaymentService _webPaymentService;
        private readonly IWebBrowserService _webBrowserService;
        private readonly IAppSettingsService _appSettings;
        private readonly Lazy<IPreviewService> _previewService;
        private readonly Lazy<Task<IEnumerable<KdaStoreItem>>> _lazyKdaItems;
        private readonly IList<InstrumentViewModel> _cachedParts;
        private readonly IPartsProvider _partsProvider;
        private readonly IDynamicSeatsService _dynamicSeatsService;

        private IList<InstrumentViewModel> _parts;
        private string _worktitleTitle;
        private string _artist;
        private IList<InstrumentationModel> _instrumentationIcons;
        private string _instrumentation;
        private string _publisher;
        private string _genre;
        private string _edition;
        private string _workTitleViewAllTitle;
        private string _partsTitle;
        private string _description;
        private string _copyright;
        private bool _isSaved;
        private AssetModel _coverImage;
        private bool _displayAllParts;
        private string _editionId;
        private string _zinfoniaId;
        private string _subTitle;
        private string _headerCover;
        private bool _isSkeleton;
        private EditionModel _itemModel;

        private ContentStripViewModel _relatedMusic;

        private readonly PrintTimeUpdater _printUpdater;
        private bool _isPrintAvailable;
        private PrintPaymentResponse[] _activePrintRequests;

        public IList<InstrumentViewModel> Parts => _parts;

        /// <summary>
        /// Counts the cached parts rather than the displayed list, and reports 0 while that cache
        /// is null.
        /// </summary>
        public int PartsCount => _cachedParts?.Count ?? 0;

        public bool IsSkeleton
        {
            set => this.RaiseAndSetIfChanged(ref _isSkeleton, value);
        }

        public string WorkTitleViewAllParts
        {
            set => this.RaiseAndSetIfChanged(ref _workTitleViewAllTitle, value);
        }

        public string PartsTitle
        {
            set => this.RaiseAndSetIfChanged(ref _partsTitle, value);
        }

        public string WorktitleTitle
        {
            set => this.RaiseAndSetIfChanged(ref _worktitleTitle, value);
        }

        public string SubTitle
        {
            set => this.RaiseAndSetIfChanged(ref _subTitle, value);
        }

        public string CopyrightTitle
        {
            set => this.RaiseAndSetIfChanged(ref _copyright, value);
        }

        public string Artist
        {
            set => this.RaiseAndSetIfChanged(ref _artist, value);
        }

        public IList<InstrumentationModel> InstrumentationIcons
        {
            get => _instrumentationIcons;
            private set => this.RaiseAndSetIfChanged(ref _instrumentationIcons, value);
        }

        public string Instrumentation
        {
            set => this.RaiseAndSetIfChanged(ref _instrumentation, value);
        }

        public string Publisher
        {
            set => this.RaiseAndSetIfChanged(ref _publisher, value);
        }

        public string Genre
        {
            set => this.RaiseAndSetIfChanged(ref _genre, value);
        }

        public string Edition
        {
            set => this.RaiseAndSetIfChanged(ref _edition, value);
        }

        /// <summary>
        /// Only the first non-empty URL creates the cover asset; later values leave it unchanged,
        /// but a change notification is raised on every set, even for null or empty input.
        /// </summary>
        public string Cover
        {
            get => _coverImage?.Url;
            private set
            {
                if (value.IsNotNullOrEmpty() && _coverImage == null)
                {
                    _coverImage = new AssetModel() { Url = value };
                }

                RaisePropertyChanged(nameof(Cover));
            }
        }

        public string HeaderCover
        {
            get => _headerCover;
            private set => this.RaiseAndSetIfChanged(ref _headerCover, value);
        }

        public MvxAsyncCommand ShowDescriptionCommand { get; }

        public bool IsSaved
        {
            set => this.RaiseAndSetIfChanged(ref _isSaved, value);
        }

        public ContentStripViewModel RelatedMusic
        {
            set => this.RaiseAndSetIfChanged(ref _relatedMusic, value);
        }

        public string Description
        {
            set => this.RaiseAndSetIfChanged(ref _description, value);
        }

        public bool IsPrintAvailable
        {
            set => this.RaiseAndSetIfChanged(ref _isPrintAvailable, value);
        }

        /// <summary>
        /// Visible only for editions with several parts that the user may access.
        /// </summary>
        public bool IsPrintButtonVisible => HasMultiInstruments && !IsRestricted;

        public bool HasMultiInstruments
        {
            get => _displayAllParts;
            set => this.RaiseAndSetIfChanged(ref _displayAllParts, value);
        }

        public bool IsRestricted { get; set; }

        public bool CanViewAllParts => HasMultiInstruments && !IsRestricted;

        /// <summary>
        /// Reads the same backing field as HasMultiInstruments, so this is true whenever that flag
        /// is set.
        /// </summary>
        public bool IsAllPartsExpanded => HasMultiInstruments && _displayAllParts;

        /// <summary>
        /// True only when there are no active print requests, because the label is "print" exactly
        /// when the request array is null or empty.
        /// </summary>
        public bool IsPrintPaid => PrintButtonLabel == Strings.Print_PRINT;

        /// <summary>
        /// One or more active print requests switch the label to the printed text. The paid flag
        /// and the button colour are both derived from this label.
        /// </summary>
        public string PrintButtonLabel =>
            _activePrintRequests != null && _activePrintRequests.Length > 0
                ? Strings.Print_PRINTED
                : Strings.Print_PRINT;

        public string PrintButtonColor => IsPrintPaid ? "White" : "Orange";

        public IMvxCommand ViewAllPartsCommand { get; }
        public IMvxCommand ShowPublisherCommand { get; }
        public IMvxCommand ShowArtistCommand { get; }
        public IMvxCommand InstrumentationSearchCommand { get; }

        protected virtual PartsSource PartsSource => PartsSource.Other;

        public IMvxAsyncCommand PrintCommand { get; }
        /// <summary>
        /// This is async void, so exceptions from the awaited calls, including the
        /// InvalidOperationException for a link that is neither a sequence link nor an
        /// EditionNavLink, are not returned to the caller. The parts provider is switched into
        /// Zinfonia mode for sequence parameters and out of it for edition links.
        /// </summary>
        public override async void Prepare(NavLink link)
        {
            base.Prepare(link);
            _link = link;

            // Zinfonia edition
            if (link.Parameters is SimpleSequenceParameters wts)
            {
                _zinfoniaId = wts.Sequence;
                _partsProvider.Zinfonia = true;
            }
            // Regular edition
            else
            {
                var editionNavLink = link as EditionNavLink;
                if (editionNavLink != null)
                {
                    _partsProvider.Zinfonia = false;

                    // A link carrying a model reuses it. Otherwise the edition is fetched by Id.
                    // In both cases the active print requests are looked up by the edition's
                    // EnsembleId before the model is stored.
                    if (editionNavLink.EditionModel != null)
                    {
                        var editionModel = await _partsProvider.SetInstrumentMetadataAndGetEditionAsync(editionNavLink.EditionModel);
                        _activePrintRequests = await _printPaymentService.GetCurrentActiveRequestsPerEdition(editionModel.EnsembleId);
                        _itemModel = editionModel;
                    }
                    else
                    {
                        var editionModel = await _partsProvider.SetInstrumentMetadataAndGetEditionAsync(editionNavLink.Id);
                        _activePrintRequests = await _printPaymentService.GetCurrentActiveRequestsPerEdition(editionModel.EnsembleId);
                        _itemModel = editionModel;
                    }
                }
                else
                {
                    throw new InvalidOperationException("NavLink type is not an EditionNavLink");
                }
            }
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            _partsProvider.UserChanged += RefreshPaymentStatus;
            _partsProvider.InstrumentDownloadsChanged += RefreshPaymentStatus;
            // Removing the handler before adding it keeps it attached once, even when
            // ViewAppearing runs several times without a matching ViewDisappeared.
            _partsProvider.InstrumentsLoaded -= _partsProvider.DownloadContentCheckPartsLoaded;
            _partsProvider.InstrumentsLoaded += _partsProvider.DownloadContentCheckPartsLoaded;
        }

        public override void ViewDisappeared()
        {
            // Every handler attached in ViewAppearing is detached here, so the provider's events
            // stop reaching this page while it is hidden.
            _partsProvider.UserChanged -= RefreshPaymentStatus;
            _partsProvider.InstrumentDownloadsChanged -= RefreshPaymentStatus;
            _partsProvider.InstrumentsLoaded -= _partsProvider.DownloadContentCheckPartsLoaded;

            base.ViewDisappeared();
        }

        /// <summary>
        /// The model and the link are persisted when an edition model is loaded. For a Zinfonia
        /// edition only the link is stored, and nothing is stored when neither is set.
        /// </summary>
        protected override void SaveModelState(IMvxBundle bundle)
        {
            if (_itemModel != null)
            {
                // Persist the item model
                bundle.Data.AddSerializableValue(_modelStateKey, _itemModel);
                // Persist the parameter
                bundle.Data.AddSerializableValue(_linkStateKey, this._link);
            }
            else if (_zinfoniaId != null)
            {
                // Persist the parameter
                bundle.Data.AddSerializableValue(_linkStateKey, this._link);
            }

            base.SaveModelState(bundle);
        }

        /// <summary>
        /// Restoring runs only once per instance. After SetLoadedState, later calls go straight to
        /// the base implementation.
        /// </summary>
        protected override async void ReloadModelState(IMvxBundle bundle)
        {
            if (this.HasLoadedState)
            {
                base.ReloadModelState(bundle);
                return;
            }

            IEnumerable<InstrumentModel> partsList;
            // The stored link is read as an EditionNavLink, and it is dereferenced without a null
            // check on the next lines.
            var link = bundle.Data.GetValueOrDefault<EditionNavLink>(_linkStateKey);
            this._link = link;

            // A link with an embedded model loads its instrumentations directly. A Zinfonia id
            // goes through the parts provider. With neither, only the base state is restored and
            // the loaded flag is not set.
            if (link.EditionModel != null)
            {
                var model = link.EditionModel;
                this._editionId = model.EnsembleId;
                partsList = await model.LoadInstrumentationsAsync(false);
            }
            else if (_zinfoniaId != null)
            {
                partsList = await _partsProvider.GetPartsListAsync(id: _zinfoniaId);
            }
            else
            {
                base.ReloadModelState(bundle);
                return;
            }

            // The edition model is read from the bundle only after the parts list is obtained, and
            // it is needed for the instrumentation icons below.
            _itemModel = bundle.Data.GetValueOrDefault<EditionModel>(_modelStateKey);

            this.Cover = await _partsProvider.GetCoverUrlAsync(partsList);

            this.WorkTitleViewAllParts = _partsProvider.ViewAllPartLabel;
            this.PartsTitle = _partsProvider.PartsLabel;
            this.WorktitleTitle = _partsProvider.WorkTitle;
            this.CopyrightTitle = _partsProvider.Copyright;
            this.Artist = _partsProvider.ArtistsConcatenated;
            this.InstrumentationIcons = await _partsProvider.GetListOfIcons(_itemModel);
            this.SubTitle = _partsProvider.SubTitle;

            this.Description = _partsProvider.Description;
            this.Publisher = _partsProvider.Publisher;
            this.Genre = _partsProvider.Genre;
            this.Edition = _partsProvider.Edition;
            this.HasMultiInstruments = _partsProvider.HasMultipleParts;
            // Only an explicit false marks the page as restricted. A null or true Accessible value
            // leaves it unrestricted.
            this.IsRestricted = link.Accessible == false;

            this.SetRestrictionsOnParts();

            // These properties are computed and have no setters that notify, so the view must be
            // told about them explicitly once the inputs have been restored.
            RaisePropertyChanged(nameof(CanViewAllParts));
            RaisePropertyChanged(nameof(PartsCount));
            RaisePropertyChanged(nameof(PrintButtonLabel));
            RaisePropertyChanged(nameof(PrintButtonColor));
            RaisePropertyChanged(nameof(IsPrintButtonVisible));

            // Calls the provider's loaded handler directly, with no sender or arguments, so
            // download and payment state is checked after a restore without waiting for an event.
            _partsProvider.DownloadContentCheckPartsLoaded(sender: null, e: null);

            this.SetLoadedState();

            base.ReloadModelState(bundle);
        }

        /// <summary>
        /// A profile change can alter whether the user is restricted, so the per-part restrictions
        /// are recomputed.
        /// </summary>
        protected override void HandleProfileUpdated(object sender, EventArgs e)
        {
            base.HandleProfileUpdated(sender, e);

            SetRestrictionsOnParts();
        }
        /// <summary>
        /// Both user changes and download changes re-run the same check of the loaded parts.
        /// </summary>
        private void RefreshPaymentStatus(object sender, EventArgs e)
        {
            _partsProvider.DownloadContentCheckPartsLoaded(sender: null, e: null);
        }

        /// <summary>
        /// Resets every part's paid state to unknown and forgets the active requests, which turns
        /// the print label back to its unpaid text.
        /// </summary>
        private void DisableViewPrintStatus()
        {
            Parts.ForEach(x => { x.IsPaid = null; });
            _activePrintRequests = null;
        }

        private void SetRestrictionsOnParts()
        {
            // A part is restricted only when the user is restricted and the part's view type is
            // not one of the accessible types. Unrestricted users never get restricted parts.
            var userRestricted = AppViewModel.IsUserRestricted(_user);

            // Works on the cached parts, so entries missing from the displayed list are updated
            // too.
            foreach (var part in _cachedParts)
            {
                part.IsRestricted = userRestricted && NavLink.s_accessibleTypes.Contains(part.ContentModel.View) == false;
            }
        }

        private void ToggleViewAllParts()
        {
            // HasMultiInstruments and IsAllPartsExpanded share one backing field, so this line
            // flips the expanded state.
            this.HasMultiInstruments = !IsAllPartsExpanded;

            // The preview service is created the first time the parts are expanded, and never
            // again after that.
            if (HasMultiInstruments && IsAllPartsExpanded && !_previewService.IsValueCreated)
            {
                _ = _previewService.Value;
            }
        }

        private void OnPrintTimeUpdated()
        {
            // The congratulations link replaces the current one only when both a price and a page
            // limit are present. An empty value for either leaves the link unchanged.
            if (_printUpdater != null && _printUpdater.PrintPrice.IsNotNullOrEmpty() && _printUpdater.PrintPageLimit.IsNotNullOrEmpty())
            {
                // This flag is static, so once set it applies across all instances of
                // CongratsNavLink.
                CongratsNavLink.IsPrintRequested = true;
                _link = new CongratsNavLink()
                {
                    Id = _editionId,
                    ConfigurationParameters = new CongratsConfigurationParameters()
                    {
                        PrintPageLimit = _printUpdater.PrintPageLimit,
                        PrintPrice = _printUpdater.PrintPrice,
                    },
                    Accessible = _link.Accessible
                };
            }
        }

        protected async Task<bool> SaveFavouriteItem()
        {
            EditionNavLink editionNavLink = _link as EditionNavLink;

            // Prefers the content model's id and falls back to the edition link's Id. For other
            // link types without a content model, the id is null.
            string editionId = _link.ContentModel?.Id ?? (_link as EditionNavLink)?.Id;
            // The callback logs analytics with the toggled value. The result of the toggle becomes
            // the saved state.
            var isSaved = (await _browseContentProvider.ToggleFavouriteItem(editionId, value =>
            {
                AnalyticsLogger.OnEventButtonSaveItemOrToggle(_link.Label, _link.Group,
                    Analytics_FromModel(_link.ContentModel) ?? editionNavLink?.AnalyticsFrom, value);
            }));

            IsSaved = isSaved;

            // partsProvider relies on viewModel.FavoriteItemSaved - has to be set after the Toggle call.
            if (_partsProvider.DownStateType == DownStateType.Ensemble && editionNavLink?.EditionModel != null)
            {
                _partsProvider.FavoriteItemSaved = isSaved;
                await _partsProvider.SetInstrumentMetadataAndGetEditionAsync(editionNavLink.EditionModel);
            }

            return isSaved;
        }
    }
}
