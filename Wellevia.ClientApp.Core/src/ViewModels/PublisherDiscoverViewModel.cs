/*
 * Fills a publisher's discovery tab: Populate fetches each content strip the publisher links to,
 * wraps each returned strip in a view model from the factory and adds it to ContentStrips. Because
 * Populate is async void, it reports completion through HasItems and the DiscoveryLoaded event
 * rather than a returned task. PublisherViewModel creates this model up front and calls Populate
 * once its publisher has loaded.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class PublisherDiscoverViewModel : MvxViewModel
    {
        #region Fields

        protected readonly IMvxNavigationService _navigationService;
        private readonly IContentProvider _contentProvider;
        private readonly IContentViewModelFactory _contentViewModelFactory;
        private readonly MvvmCross.Logging.IMvxLog _log;
        private bool _hasItems;

        #endregion

        #region Init

        public PublisherDiscoverViewModel(IMvxNavigationService navigationService, IContentProvider contentProvider, IContentViewModelFactory contentViewModelFactory)
        {
            _contentProvider = contentProvider;
            _contentViewModelFactory = contentViewModelFactory;
            // Only the navigation service is required; a null content provider or factory is
            // accepted here and makes Populate report no discovery.
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _log = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<PublisherDiscoverViewModel>();
        }

        #endregion

        #region Events

        public event EventHandler<DiscoveryLoadedEventArgs> DiscoveryLoaded;

        #endregion

        #region Properties

        public bool HasItems { get => _hasItems; set => SetProperty(ref _hasItems, value); }

        /// <summary>
        /// Populate only adds to this collection and never clears it.
        /// </summary>
        public MvxObservableCollection<IContentStripViewModel> ContentStrips { get; } = new MvxObservableCollection<IContentStripViewModel>();

        #endregion

        #region Methods

        /// <summary>
        /// Loads the publisher's strips without awaiting; DiscoveryLoaded tells whether any strip
        /// came back. A publisher without strips, or a page built without a content provider, has
        /// no discovery.
        /// </summary>
        public async void Populate(PublisherModel model)
        {
            var contentLinks = model?.ContentStrips;
            if (contentLinks == null || contentLinks.Count == 0 || _contentProvider == null || _contentViewModelFactory == null)
            {
                HasItems = false;
                DiscoveryLoaded?.Invoke(this, new DiscoveryLoadedEventArgs(false));
                return;
            }

            try
            {
                // All strips are requested at once and awaited together; the results keep the
                // links' order, and if any request throws, none of the results are added.
                var contentStrips = await Task.WhenAll(contentLinks.Select(link => _contentProvider.GetContentStrip(link.ContentStripRef)));
                // Strips that came back null are skipped, so two of three links loading gives two
                // strips.
                foreach (var contentStrip in contentStrips.Where(cs => cs != null))
                {
                    ContentStrips.Add(_contentViewModelFactory.Create(new ContentStripBundleModel(ContentStripSourceType.RelatedMusic, contentStrip), _navigationService));
                }
            }
            catch (PlatformInvokeException ex)
            {
                // Only PlatformInvokeException is caught; after it, HasItems reflects the strips
                // already in the collection.
                _log.ErrorException("Failed to load the publisher's strips", ex);
            }

            HasItems = ContentStrips.Count > 0;
            DiscoveryLoaded?.Invoke(this, new DiscoveryLoadedEventArgs(HasItems));
        }

        #endregion
    }
}
