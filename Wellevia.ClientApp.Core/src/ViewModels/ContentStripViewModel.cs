/*
 * Builds a strip of content items either from an online link, whose model is fetched through an
 * async data function, or from an offline bundle that already holds the model. Both public
 * constructors chain to the protected one and then start ContentStripHandler. The handler turns
 * the source into a ContentStripModel, and PopulateContentStrip stores it. UpdateStripItems then
 * rebuilds ViewAllCommand, creates item view models through the factory, pushes them into the
 * observable collection and sets IsEmpty. The stored strip model is shared state that later calls
 * to ReplaceStripItems depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class ContentStripViewModel : MvxNotifyPropertyChanged, IContentStripViewModel
    {
        private readonly IContentViewModelFactory _contentViewModelFactory;
        private readonly IMvxNavigationService _navigationService;

        /// <summary>
        /// Set only by the link constructor and null for bundles. ContentStripHandler uses it to
        /// choose the online path.
        /// </summary>
        private readonly Func<Task<ContentStripModel>> _dataFunc;

        private readonly MvxObservableCollectionEx<ContentItemViewModel> _stripItems =
            new MvxObservableCollectionEx<ContentItemViewModel>();

        /// <summary>
        /// Holds the running handler. For a bundle no await is reached, so the strip is already
        /// populated when the constructor returns.
        /// </summary>
        private Task _contentStripHandlerTask;
        private StripType _stripType;
        private DiscoverArea _area;
        private bool _isEmpty;
        private ContentStripModel _contentStripModel;
        private ContentStripBundleModel _contentStripBundleModel;
        private IMvxLog _log;

        /// <summary>
        /// Create stripviewmodel off of a content strip link
        /// </summary>
        /// <param name="area"></param>
        /// <param name="contentStripLinkModel"></param>
        /// <param name="dataFunc"></param>
        /// <param name="contentViewModelFactory"></param>
        /// <param name="navigationService"></param>
        public ContentStripViewModel(DiscoverArea? area,
            ContentStripLinkModel contentStripLinkModel,
            Func<Task<ContentStripModel>> dataFunc,
            IContentViewModelFactory contentViewModelFactory,
            IMvxNavigationService navigationService)
            : this(area, contentStripLinkModel.Title, contentStripLinkModel.StripType, dataFunc, contentViewModelFactory,
                navigationService)
        {
            // Runs after the chained constructor, so the title has already been checked before the
            // load starts.
            ContentStripRef = contentStripLinkModel.ContentStripRef;
            _contentStripHandlerTask = ContentStripHandler();
        }

        /// <summary>
        /// Create stripviewmodel off of a offline bundle
        /// </summary>
        /// <param name="area"></param>
        /// <param name="contentStripBundleModel"></param>
        /// <param name="contentViewModelFactory"></param>
        /// <param name="navigationService"></param>
        public ContentStripViewModel(DiscoverArea? area,
            ContentStripBundleModel contentStripBundleModel,
            IContentViewModelFactory contentViewModelFactory,
            IMvxNavigationService navigationService)
            : this(area, contentStripBundleModel.ContentStripModel.Title, contentStripBundleModel.ContentStripModel.StripType,
                null, contentViewModelFactory, navigationService)
        {
            // This must be set before ContentStripHandler starts, because the handler checks it to
            // choose the offline path.
            _contentStripBundleModel = contentStripBundleModel;
            ContentStripRef = contentStripBundleModel.ContentStripModel.ContentStripRef;
            _contentStripHandlerTask = ContentStripHandler();
        }

        /// <summary>
        /// Rejects a null or empty title with ArgumentNullException, so every strip has a title
        /// before any data arrives.
        /// </summary>
        protected ContentStripViewModel(DiscoverArea? area,
            string title,
            StripType stripType,
            Func<Task<ContentStripModel>> dataFunc,
            IContentViewModelFactory contentViewModelFactory,
            IMvxNavigationService navigationService)
        {
            // A missing area becomes Other, so Area is never null and equality checks such as
            // the Search test stay valid.
            _area = area ?? DiscoverArea.Other;
            if (string.IsNullOrEmpty(title)) throw new ArgumentNullException(nameof(title));
            _contentViewModelFactory = contentViewModelFactory;
            _navigationService = navigationService;

            Title = title;
            _stripType = stripType;
            _dataFunc = dataFunc;
        }

        public string ContentStripRef { get; }

        private string _title;

        /// <summary>
        /// Starts as the link or bundle title and is replaced by the loaded model's title. The
        /// setter raises a change notification so bindings refresh.
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                RaisePropertyChanged();
            }
        }

        public StripType StripType => _stripType;

        public IMvxCommand ViewAllCommand { get; private set; }

        public DiscoverArea Area => _area;

        public bool IsEmpty
        {
            get => _isEmpty;
            private set
            {
                _isEmpty = value;
                RaisePropertyChanged();
            }
        }

        public MvxObservableCollection<ContentItemViewModel> StripItems => _stripItems;

        /// <summary>
        /// Call this only after the strip has been populated, because _contentStripModel is null
        /// until then. The stored model's items are overwritten first, so the empty or non-empty
        /// choice of the view-all link matches the new list.
        /// </summary>
        public void ReplaceStripItems(IEnumerable<StripItemModel> stripItems)
        {
            if (stripItems == null) return;

            _contentStripModel.Items = stripItems.ToList();

            UpdateStripItems(_contentStripModel.Items, true);
        }

        private async Task ContentStripHandler()
        {
            // If the data function returns null, nothing is populated. The strip then keeps its
            // initial title, has no items, and IsEmpty stays false.
            if (_dataFunc != null)
            {
                var contentStripModel = await _dataFunc();
                if (contentStripModel == null) return;

                PopulateContentStrip(contentStripModel);
            }
            else if (_contentStripBundleModel != null)
            {
                //For offline stripbuilders we need a strip model
                //from a bundle model
                var contentStripModel = new ContentStripModel
                {
                    CreatedOn = _contentStripBundleModel.ContentStripModel.CreatedOn,
                    Items = _contentStripBundleModel.ContentStripModel.Items,
                    Title = _contentStripBundleModel.ContentStripModel.Title,
                    StripType = _contentStripBundleModel.ContentStripModel.StripType,
                    ContentStripRef = _contentStripBundleModel.ContentStripModel.ContentStripRef
                };
                PopulateContentStrip(contentStripModel);
            }
        }

        /// <summary>
        /// Also takes the model's strip type, because the strip type decides the grid layout and
        /// the view-all parameters.
        /// </summary>
        private void PopulateContentStrip(ContentStripModel contentStripModel)
        {
            Title = contentStripModel.Title;

            _contentStripModel = contentStripModel;
            _stripType = contentStripModel.StripType;

            UpdateStripItems(_contentStripModel.Items, false);
        }

        /// <summary>
        /// This is called with replace false on first load and true from ReplaceStripItems, and the
        /// flag goes unchanged to the collection's Update.
        /// </summary>
        private void UpdateStripItems(IEnumerable<StripItemModel> stripItems, bool replace = false)
        {
            var gridViewFor = GridViewFor(_stripType);
            // The link type depends on the area and on whether the model has items. In the Search
            // area, an empty strip gets ContentStripAllSearchNoItems. In any other area, an empty
            // strip gets ContentStripAllEmpty.
            var openCommand = _area == DiscoverArea.Search
                ? NavigateCommand.Format(_contentStripModel.Items.Any()
                    ? Wellevia.Shared.NavLinkType.ContentStripAllSearch
                    : Wellevia.Shared.NavLinkType.ContentStripAllSearchNoItems)
                : NavigateCommand.Format(_contentStripModel.Items.Any()
                    ? Wellevia.Shared.NavLinkType.ContentStripAll
                    : Wellevia.Shared.NavLinkType.ContentStripAllEmpty);

            // A null sequence becomes an empty list, and null entries are dropped. For example,
            // input [a, null] leaves [a], so IsEmpty ends up false.
            var stripItemsList = stripItems?.Where(x => x != null).ToList() ?? new List<StripItemModel>();

            // The parameters are built in a lambda, so area, type and ref are read when the
            // command runs. _navLinkType is null for online strips because no bundle exists.
            ViewAllCommand = new MvxNavigatingCommand(_navigationService,
                () => new Dictionary<string, object>
                {
                    {"area", _area.ToString()},
                    {"type", _stripType.ToString()},
                    {"contentStripId", _contentStripModel.ContentStripRef},
                    {"_navLinkType", _contentStripBundleModel?.ContentStripSourceType.ToString()}
                }, openCommand);
            // ViewAllCommand has a plain auto-property setter, so the notification must be raised
            // by hand after each rebuild.
            RaisePropertyChanged(nameof(ViewAllCommand));
            var contentItemViewModels = stripItemsList.Select(x =>
                _contentViewModelFactory.Create(x, _contentStripModel, _navigationService));
            _stripItems.Update(contentItemViewModels, replace);
            IsEmpty = !contentItemViewModels.Any();
        }

        /// <summary>
        /// BlogPost maps to Full and FeatureBlock maps to Hero. Every other strip type, including
        /// ones not listed, maps to Square.
        /// </summary>
        private GridViewType GridViewFor(StripType stripType)
        {
            switch (stripType)
            {
                case StripType.Editions:
                    return GridViewType.Square;
                case StripType.Music:
                    return GridViewType.Square;
                case StripType.Event:
                    return GridViewType.Square;
                case StripType.Artist:
                    return GridViewType.Square;
                case StripType.BlogPost:
                    return GridViewType.Full;
                case StripType.FeatureBlock:
                    return GridViewType.Hero;
                default:
                    return GridViewType.Square;
            }
        }
    }
}
