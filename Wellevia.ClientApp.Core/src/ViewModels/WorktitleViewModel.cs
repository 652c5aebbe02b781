/*
 * Backs the page of a single edition. Prepare loads the edition model, either by publisher catalog
 * id or through the parts provider, reads its active print requests, and hands the model to
 * PopulateAsync. PopulateAsync builds the part rows and sets the header, flags, saved state and
 * related music. The loaded model is kept in _itemModel and, with the navigation link, serialized
 * into the bundle, so ReloadModelState can rebuild the page without repeating the model lookup.
 * The save, context menu, print and navigation commands take their target from the loaded model,
 * falling back to an edition link by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Printing;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services.Analytics;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Services.PreviewScore;
using Wellevia.ClientApp.Core.Services.Printing;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Print;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.Shared;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// The commands are built once in the constructor but read fields only when they run, so they
    /// act on whatever edition is loaded at that moment. Before Prepare finishes, _itemModel and
    /// _editionId are null.
    /// </summary>
    public class WorktitleViewModel : AppViewModel, ISkeletonSupportable
    {
        /// <summary>
        /// _editionPlatform serves the related-music request in PopulateAsync; _publisherPlatform
        /// serves the lookup of an edition by publisher and catalog id in Prepare.
        /// </summary>
        internal readonly IPlatformInvoke<IEditionApi> _editionPlatform;
        internal readonly IPlatformInvoke<IPublisherApi> _publisherPlatform;
        protected NavLink _link;
        /// <summary>
        /// Bundle keys under which SaveModelState writes the JSON of the model and the link, and
        /// from which ReloadModelState reads them back.
        /// </summary>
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
        /// <summary>
        /// _cachedParts is cleared and refilled on each population. It feeds PartsCount, the
        /// restriction pass and the first part used by the menu and print commands. _parts is a
        /// separate list copied from it, so Parts holds the rows of the last population only.
        /// </summary>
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
        private readonly IDialogService _dialog;

        public WorktitleViewModel(IMvxNavigationService navigationService,
            IPlatformInvoke<IEditionApi> editionPlatform,
            IPlatformInvoke<IPublisherApi> publisherPlatform,
            IPrintPaymentService printPaymentService,
            IContentViewModelFactory contentViewModelFactory,
            ILibraryService libraryService,
            IPartsProvider partsProvider,
            IDialogService dialogService)
            : base(navigationService)
        {
            _editionPlatform = editionPlatform;
            _publisherPlatform = publisherPlatform;
            _printPaymentService = printPaymentService;
            _contentViewModelFactory = contentViewModelFactory;
            _libraryService = libraryService;
            _partsProvider = partsProvider;
            _dialog = dialogService;
            _cachedParts = new List<InstrumentViewModel>();
            _parts = new List<InstrumentViewModel>();
            // The preview service is looked up in the container only on the first read of Value,
            // which ToggleViewAllParts triggers when the list is first expanded.
            _previewService = new Lazy<IPreviewService>(() => Mvx.IoCProvider.Resolve<IPreviewService>());

            ViewAllPartsCommand = new MvxCommand(ToggleViewAllParts);
            ShowDescriptionCommand = new MvxAsyncCommand(() => _dialog.ShowPopup(new DescriptionViewModel(_worktitleTitle, _description)));
            // When the publisher or artist has no id, these commands pass null to NavigateToLink
            // instead of building a link.
            ShowPublisherCommand = new MvxAsyncCommand(() => NavigateToLink(_itemModel?.Publisher?.Id == null ? null : new NavLink(_itemModel.Publisher.Id, LinkType.Publisher, _itemModel.Publisher.Name)));
            ShowArtistCommand = new MvxAsyncCommand(() => NavigateToLink(_itemModel?.Artist?.Id == null ? null : new NavLink(_itemModel.Artist.Id, LinkType.Artist, _itemModel.Artist.Name)));
            // The same command is given to every part row in PopulateAsync, so saving from a part
            // toggles the saved state of the whole edition.
            SaveCommand = new MvxAsyncCommand(SaveFavouriteItem);
            // The page's menu holds the edition's entries (add to playlist, print all, share, artist)
            // and those of its first part, whose link also carries the edition.
            ShowContextMenuCommand = new MvxAsyncCommand<object>(sender => _dialog.ShowContextMenu(new ContextMenuViewModel(LinkType.Edition, ContextMenuType.Edition, _cachedParts.FirstOrDefault()?.Link ?? EditionLink()), sender));
            // The print window opens at the edition, which lists its parts to print.
            PrintCommand = new MvxAsyncCommand(() => NavigateToLink(new PrintNavLink
            {
                EditionId = _editionId,
                InstrumentVersionId = _cachedParts.FirstOrDefault()?.Version,
                Title = _worktitleTitle,
                Artist = _artist,
                Cover = Cover,
                IsEditionPrintable = IsPrintAvailable,
                Option = PrintWindowOption.Edition
            }));
        }

        public IList<InstrumentViewModel> Parts => _parts;

        /// <summary>
        /// Counts the working list, so it reads 0 until the first population adds rows.
        /// </summary>
        public int PartsCount => _cachedParts?.Count ?? 0;

        public bool IsSkeleton
        {
            get => _isSkeleton;
            set => SetProperty(ref _isSkeleton, value);
        }

        public string WorkTitleViewAllParts
        {
            get => _workTitleViewAllTitle;
            set => SetProperty(ref _workTitleViewAllTitle, value);
        }

        public string PartsTitle
        {
            get => _partsTitle;
            set => SetProperty(ref _partsTitle, value);
        }

        public string WorktitleTitle
        {
            get => _worktitleTitle;
            set => SetProperty(ref _worktitleTitle, value);
        }

        public string SubTitle
        {
            get => _subTitle;
            set => SetProperty(ref _subTitle, value);
        }

        public string CopyrightTitle
        {
            get => _copyright;
            set => SetProperty(ref _copyright, value);
        }

        public string Artist
        {
            get => _artist;
            set => SetProperty(ref _artist, value);
        }

        public IList<InstrumentationModel> InstrumentationIcons
        {
            get => _instrumentationIcons;
            private set => SetProperty(ref _instrumentationIcons, value);
        }

        public string Instrumentation
        {
            get => _instrumentation;
            set => SetProperty(ref _instrumentation, value);
        }

        public string Publisher
        {
            get => _publisher;
            set => SetProperty(ref _publisher, value);
        }

        public string Genre
        {
            get => _genre;
            set => SetProperty(ref _genre, value);
        }

        public string Edition
        {
            get => _edition;
            set => SetProperty(ref _edition, value);
        }

        public string Cover
        {
            get => _coverImage?.Url;
            private set
            {
                // The asset is created only once. A first value such as "a.jpg" creates it, a
                // later "b.jpg" leaves the Url at "a.jpg", and null or empty never creates it. The
                // change is raised in every case.
                if (!string.IsNullOrEmpty(value) && _coverImage == null)
                {
                    _coverImage = new AssetModel() { Url = value };
                }

                RaisePropertyChanged(nameof(Cover));
            }
        }

        public string HeaderCover
        {
            get => _headerCover;
            private set => SetProperty(ref _headerCover, value);
        }

        public MvxAsyncCommand ShowDescriptionCommand { get; }

        public bool IsSaved
        {
            get => _isSaved;
            set => SetProperty(ref _isSaved, value);
        }

        public ContentStripViewModel RelatedMusic
        {
            get => _relatedMusic;
            set => SetProperty(ref _relatedMusic, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public bool IsPrintAvailable
        {
            get => _isPrintAvailable;
            set => SetProperty(ref _isPrintAvailable, value);
        }

        /// <summary>
        /// Same expression as CanViewAllParts. Both depend on IsRestricted, an auto-property that
        /// raises no change itself, so PopulateAsync raises these after setting it.
        /// </summary>
        public bool IsPrintButtonVisible => HasMultiInstruments && !IsRestricted;

        public bool HasMultiInstruments
        {
            get => _displayAllParts;
            set
            {
                // The expanded state reads the same field, so it changes with it.
                if (SetProperty(ref _displayAllParts, value))
                    RaisePropertyChanged(nameof(IsAllPartsExpanded));
            }
        }

        public bool IsRestricted { get; set; }

        public bool CanViewAllParts => HasMultiInstruments && !IsRestricted;

        /// <summary>
        /// HasMultiInstruments returns _displayAllParts too, so this is true exactly when that
        /// field is true.
        /// </summary>
        public bool IsAllPartsExpanded => HasMultiInstruments && _displayAllParts;

        /// <summary>
        /// True when there are no active print requests. A null or empty array gives the Print
        /// label, so this is true and the colour is White. One or more requests give PrintedMusic,
        /// so this is false and the colour is Orange.
        /// </summary>
        public bool IsPrintPaid => PrintButtonLabel == AppResource.Print;

        public string PrintButtonLabel =>
            _activePrintRequests != null && _activePrintRequests.Length > 0
                ? AppResource.PrintedMusic
                : AppResource.Print;

        public string PrintButtonColor => IsPrintPaid ? "White" : "Orange";

        public IMvxCommand ViewAllPartsCommand { get; }
        public IMvxCommand ShowPublisherCommand { get; }
        public IMvxCommand ShowArtistCommand { get; }
        public IMvxCommand InstrumentationSearchCommand { get; }

        /// <summary>
        /// Saves the edition to the library, or removes it when it is saved.
        /// </summary>
        public IMvxAsyncCommand SaveCommand { get; }

        /// <summary>
        /// A derived page can override this to load parts from another source. Prepare still
        /// switches to the edition source for edition links.
        /// </summary>
        protected virtual PartsSource PartsSource => PartsSource.Worktitle;

        public IMvxAsyncCommand PrintCommand { get; }
        /// <summary>
        /// This is async void, so exceptions from the awaited calls are not returned to the caller;
        /// platform errors are shown in a dialog. An EditionNavLink names the edition by its
        /// publisher catalog id; any other link names it by its id.
        /// </summary>
        public override async void Prepare(NavLink link)
        {
            base.Prepare(link);
            _link = link;

            // The flag stays set across every await below and is cleared in finally. That also
            // covers the early return for a missing model and a handled platform error.
            IsSkeleton = true;
            try
            {
                EditionModel editionModel;
                // An edition link is read as an edition even when it opens the work title page.
                var partsSource = link?.LinkType == LinkType.Edition ? PartsSource.Edition : PartsSource;
                var partsId = link?.Id?.ToString();
                // Only an EditionNavLink with a catalog id goes through the publisher API. Its
                // parts are then fetched by the id the returned edition carries, and a null model
                // returns before that id is used.
                if (link is EditionNavLink editionNavLink && editionNavLink.EditionCatalogId != null)
                {
                    editionModel = await _publisherPlatform.Invoke(api => api.GetEdition(editionNavLink.PublisherId, editionNavLink.EditionCatalogId));
                    partsSource = PartsSource.Edition;
                    partsId = editionModel?.Id;
                }
                else
                {
                    editionModel = await _partsProvider.GetModel(partsSource, partsId);
                }

                // A missing model leaves the page empty and shows no error.
                if (editionModel == null)
                    return;

                _itemModel = editionModel;
                _editionId = editionModel.Id;
                // The requests are read before PopulateAsync, so the print label and colour it
                // announces already reflect them.
                _activePrintRequests = await _printPaymentService.GetActive(editionModel.Link?.ResourceOwnerRef, editionModel.Id);
                await PopulateAsync(editionModel, partsId, partsSource);
            }
            catch (PlatformInvokeException ex)
            {
                // A failure the dialogs don't cover (such as an unknown work) shows the generic error.
                if (!await ex.ShowDialogAsync(_dialog))
                    await _dialog.ShowError(AppResource.SomethingWentWrong);
            }
            finally
            {
                IsSkeleton = false;
            }
        }

        /// <summary>
        /// Fills the page from the edition: header, parts, saved state and related music.
        /// </summary>
        private async Task PopulateAsync(EditionModel model, string partsId, PartsSource partsSource)
        {
            // partsId and partsSource come from Prepare, or from ReloadModelState as the model's
            // own id with the edition source.
            var partsList = await _partsProvider.GetParts(partsId, partsSource);

            // Clearing first means a second population replaces the rows instead of appending to
            // them.
            _cachedParts.Clear();
            foreach (var part in partsList)
            {
                // A part's library button saves or removes its edition; the part opens by its
                // instrument link, whose stored item is keyed by the part's version.
                _cachedParts.Add(new InstrumentViewModel(part, model, NavigateToLink) { LibrarySaveToggleCommand = SaveCommand, SelectHandler = _ => NavigateToLink(new InstrumentNavLink(part, model)) });
            }
            _parts = _cachedParts.ToList();

            // Both prefer CoverImage over Cover. HeaderCover is replaced on every population,
            // while Cover keeps the first non-empty URL it was given.
            this.Cover = (model.CoverImage ?? model.Cover)?.Url;
            this.HeaderCover = (model.CoverImage ?? model.Cover)?.Url;

            this.WorkTitleViewAllParts = AppResource.ViewAll;
            this.PartsTitle = AppResource.Parts;
            this.WorktitleTitle = model.Title;
            this.CopyrightTitle = model.Copyright;
            this.Artist = model.ArtistName ?? model.Artist?.Name;
            this.InstrumentationIcons = InstrumentationModel.CreateInstance(model.InstrumentationIcons);
            this.Instrumentation = model.Instrumentation;
            this.SubTitle = model.SubTitle;

            this.Description = model.Description;
            this.Publisher = model.Publisher?.Name;
            this.Genre = model.Genre.ToBulletDelimittedList();
            this.Edition = model.Edition;
            // The flag is true when the model reports several instruments or more than one part
            // was loaded. For example, two parts with the model flag false still give true, while
            // one part with the flag false gives false.
            this.HasMultiInstruments = model.HasMultiInstruments || _cachedParts.Count > 1;
            // This raises no change here; the explicit notifications below cover the properties
            // derived from it.
            this.IsRestricted = model.IsIpRestricted;
            this.IsPrintAvailable = model.IsPrintable;

            // Runs after the rows are built, since it sets the restriction on each row in
            // _cachedParts.
            this.SetRestrictionsOnParts();

            // These properties are computed and have no setters that notify, so the view must be
            // told about them explicitly once the inputs are set.
            RaisePropertyChanged(nameof(Parts));
            // Without these calls, bound views would keep the values they read before the inputs
            // changed.
            RaisePropertyChanged(nameof(CanViewAllParts));
            RaisePropertyChanged(nameof(PartsCount));
            RaisePropertyChanged(nameof(PrintButtonLabel));
            RaisePropertyChanged(nameof(PrintButtonColor));
            RaisePropertyChanged(nameof(IsPrintButtonVisible));

            // Checked after the header is filled. The link comes from the model, or is an edition
            // link by id when the model has none.
            this.IsSaved = await _libraryService.CheckIsInLibrary(EditionLink());

            // RelatedMusic is replaced only when the call returns a value, so a null result keeps
            // any strip set earlier.
            var related = await _editionPlatform.Invoke(api => api.GetRelated(model.Id));
            if (related != null)
            {
                this.RelatedMusic = _contentViewModelFactory.Create(new ContentStripBundleModel(ContentStripSourceType.RelatedMusic, related), _navigationService);
            }
        }

        /// <summary>
        /// The library link of the loaded edition; a model without its own link gets an edition
        /// link by id.
        /// </summary>
        private LinkModel EditionLink()
        {
            return _itemModel?.Link ?? new LinkModel { LinkType = LinkType.Edition, ResourceRef = _editionId };
        }

        /// <summary>
        /// Opens the page of the publisher or artist of the edition; no link does nothing.
        /// </summary>
        private Task NavigateToLink(NavLink link)
        {
            // Used by the constructor's commands and by every part row. The link is handed to the
            // navigation service unchanged, null included.
            return _navigationService.NavigateToLink(link);
        }

        /// <summary>
        /// The model and the link are persisted when an edition model is loaded; nothing is stored
        /// before that.
        /// </summary>
        protected override void SaveModelState(IMvxBundle bundle)
        {
            if (_itemModel != null)
            {
                // Persist the item model
                bundle.Data[_modelStateKey] = JsonConvert.SerializeObject(_itemModel);
                // Persist the parameter
                bundle.Data[_linkStateKey] = JsonConvert.SerializeObject(this._link);
            }

            base.SaveModelState(bundle);
        }

        /// <summary>
        /// Restoring runs only while no edition is loaded; after that, later calls go straight to
        /// the base implementation.
        /// </summary>
        protected override async void ReloadModelState(IMvxBundle bundle)
        {
            // A later call, once a model is loaded, or a bundle without data restores only the
            // base state.
            if (_itemModel != null || bundle?.Data == null)
            {
                base.ReloadModelState(bundle);
                return;
            }

            // With no stored model only the base state is restored.
            if (bundle.Data.TryGetValue(_modelStateKey, out var modelState) == false)
            {
                base.ReloadModelState(bundle);
                return;
            }

            // A missing link entry keeps the current _link.
            if (bundle.Data.TryGetValue(_linkStateKey, out var linkState))
            {
                this._link = JsonConvert.DeserializeObject<NavLink>(linkState);
            }

            // A model that deserializes to null skips population but still reaches the base
            // restore at the end.
            _itemModel = JsonConvert.DeserializeObject<EditionModel>(modelState);
            _editionId = _itemModel?.Id;

            try
            {
                if (_itemModel != null)
                {
                    // The model's own id is used with the edition source, whichever source first
                    // loaded it.
                    await PopulateAsync(_itemModel, _itemModel.Id, PartsSource.Edition);
                }
            }
            catch (PlatformInvokeException ex)
            {
                // Unlike Prepare, a failure the dialogs don't handle shows nothing more, and the
                // base restore still runs afterwards.
                await ex.ShowDialogAsync(_dialog);
            }

            // Because of the awaits above, the base restore runs only after population has
            // finished or failed.
            base.ReloadModelState(bundle);
        }

        protected override void HandleProfileUpdated(object sender, EventArgs e)
        {
            base.HandleProfileUpdated(sender, e);

            // The restriction of each row comes from the subscription at the time of the call, so
            // it is recomputed after the profile update.
            SetRestrictionsOnParts();
        }
        /// <summary>
        /// Forgets the active requests, which turns the print label back to its unpaid text.
        /// </summary>
        private void DisableViewPrintStatus()
        {
            _activePrintRequests = null;
            RaisePropertyChanged(nameof(PrintButtonLabel));
            RaisePropertyChanged(nameof(PrintButtonColor));
        }

        private void SetRestrictionsOnParts()
        {
            // A part is restricted only when the user is restricted, that is has no valid
            // subscription. Unrestricted users never get restricted parts.
            var userProfileManager = Mvx.IoCProvider.Resolve<IUserProfileManager>();
            // The profile manager is resolved from the container on each call. For example, a
            // valid subscription gives false here and marks every row unrestricted.
            var userRestricted = userProfileManager.HasValidSubscription() == false;

            foreach (var part in _cachedParts)
            {
                part.IsRestricted = userRestricted;
            }
        }

        private void ToggleViewAllParts()
        {
            // Flips the shared field. For example, false becomes true and expands the list, and
            // true becomes false and collapses it.
            this.HasMultiInstruments = !IsAllPartsExpanded;

            // Both properties are equal after the set, so this runs only when expanding, and only
            // until the preview service has been created once.
            if (HasMultiInstruments && IsAllPartsExpanded && !_previewService.IsValueCreated)
            {
                // Reading Value forces the container lookup; the result itself is discarded.
                _ = _previewService.Value;
            }
        }

        /// <summary>
        /// Saves the edition to the library, or removes it when it is already saved; the result
        /// of the call becomes the saved state.
        /// </summary>
        protected async Task<bool> SaveFavouriteItem()
        {
            var link = EditionLink();
            var items = new List<LinkModel> { link };

            bool isSaved;
            // The result of Remove is negated: true from Remove leaves the item unsaved, while
            // false keeps it marked as saved. The result of Add is used as it is, so false from
            // Add leaves it unsaved.
            if (_isSaved)
            {
                isSaved = !await _libraryService.Remove(items);
            }
            else
            {
                isSaved = await _libraryService.Add(items);
            }

            // Set even when the call reports failure, so the view follows the library's last
            // answer rather than the intended toggle.
            IsSaved = isSaved;

            return isSaved;
        }
    }
}
