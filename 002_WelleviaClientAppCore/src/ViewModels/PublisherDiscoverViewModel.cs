using System;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.CardDeck;
using Wellevia.ClientApp.Core.CardDeck.ViewModels;
using Wellevia.ClientApp.Core.CardDeck.ViewModels.Discover;
using Wellevia.ClientApp.Core.CardDeck.ViewModels.Singles;
using Wellevia.ClientApp.Core.ContentDiscovery;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Localization;
using Wellevia.ClientApp.Core.MessageContracts;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.ArgumentsPresentation;
using Wellevia.ClientApp.Core.Services.ContentMetadata;
using Wellevia.ClientApp.Core.Services.Playback;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.Utils.InApp;
using Wellevia.ClientApp.Core.ViewModels.Navigation;
using Wellevia.ClientApp.Core.ViewModels.ScoreViewer.Single;
using Wellevia.ClientApp.Core.ViewModels.Single;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Content;
using Wellevia.ClientApp.Core.ViewModels.ScoreViewer.Multi;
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

        /// <summary>
        /// Only navigationService is null-checked. contentProvider and contentViewModelFactory may
        /// be null, and PublisherViewModel passes null for both.
        /// </summary>
        public PublisherDiscoverViewModel(IMvxNavigationService navigationService, IContentProvider contentProvider, IContentViewModelFactory contentViewModelFactory)
        {
            _contentProvider = contentProvider;
            _contentViewModelFactory = contentViewModelFactory;
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        #endregion

        #region Events

        public event EventHandler<DiscoveryLoadedEventArgs> DiscoveryLoaded;

        #endregion

        #region Properties

        /// <summary>
        /// Raises change notification so views can toggle the empty state.
        /// </summary>
        public bool HasItems { get => _hasItems; set => SetProperty(ref _hasItems, value); }

        /// <summary>
        /// Getter-only: views bind to this one instance, so update its contents rather than
        /// replacing it.
        /// </summary>
        public MvxObservableCollection<IContentStripViewModel> ContentStrips { get; } = new MvxObservableCollection<IContentStripViewModel>();

        #endregion

        #region Methods

        public void Populate(PublisherModel model)
        {
        }

        #endregion
    }
}
