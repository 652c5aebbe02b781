/*
 * Backs the discover tab. The content loader fills its carousel pages and content strips through
 * DoRefresh, and MoveCarouselTo keeps the carousel's current index within the pages there are.
 * Initialize prepares the notification service, attaches the signed-in user when the profile has
 * an id, and then loads content. Each time the view appears it reads the connection state,
 * subscribes to connectivity changes, which update IHaveInternet and reload content, and sets
 * DisplaySubscription from whether the profile holds instruments.
 */
using System;
using System.Threading.Tasks;
using Plugin.Connectivity;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Analytics;
using Wellevia.ClientApp.Core.Services.Discovery;
using Wellevia.ClientApp.ScoreViewer.Shared.Helpers;
using Wellevia.ClientApp.Core.Services.Tutorials;
using Wellevia.ClientApp.Core.ViewModels.Instrument;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Models.DynamicSeats;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Core.ViewModels.Carousel;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class MainViewModel : AppViewModel, IRefreshableViewModel, IDiscoveryView, IContentCarouselsViewModel
    {
        private readonly IContentLoader _contentLoader;
        private readonly ITutorialPopupService _tutorialPopupService;
        private readonly IDeviceSettings _deviceSettings;
        private readonly INotificationService _notificationService;
        private readonly IBillingService _billingService;
        private readonly IDynamicSeatsService _dynamicSeatsService;
        private readonly IUserProfileManager _profileManager;

        private bool _iHaveInternet;
        private NavLink _link;
        private bool _isVisible;
        /// <summary>
        /// Position in CarouselPages, written only by MoveCarouselTo, so it stays between 0 and the
        /// last page, and is 0 when there are no pages.
        /// </summary>
        private int _carouselIndex;
        private bool _isShowDescriptionText;

        public MainViewModel(IMvxNavigationService navigationService, IContentLoader contentLoader,
            ITutorialPopupService tutorialPopupService, IDeviceSettings deviceSettings,
            INotificationService notificationService, IBillingService billingService,
            IDynamicSeatsService dynamicSeatsService, IUserProfileManager profileManager)
            : base(navigationService, TabType.Discovery)
        {
            _contentLoader = contentLoader;
            _tutorialPopupService = tutorialPopupService;
            _deviceSettings = deviceSettings;
            _notificationService = notificationService;
            _billingService = billingService;
            _dynamicSeatsService = dynamicSeatsService;
            _profileManager = profileManager;

            CarouselPages = new MvxObservableCollection<IContentItemViewModel>();
            ContentStrips = new MvxObservableCollection<IContentStripViewModel>();
            // The offline view is given DoRefresh, the same load that Initialize and connectivity
            // changes run.
            OfflineStateViewModel = new OfflineStateViewModel(DoRefresh);
            HelpCommand = new MvxAsyncCommand(() => _tutorialPopupService.ShowTutorialPopupAsync(TutorialArea.Discover));
            OpenInstrumentSelectionPopup = new MvxAsyncCommand(() => _navigationService.Navigate<InstrumentSelection2ViewModel>());
            // The commands step the index by one and are enabled by CanGoPrev and CanGoNext;
            // MoveCarouselTo still clamps, so a step past either end stays on the end page.
            MovePreviousCommand = new MvxCommand(() => MoveCarouselTo(_carouselIndex - 1), () => CanGoPrev);
            MoveNextCommand = new MvxCommand(() => MoveCarouselTo(_carouselIndex + 1), () => CanGoNext);
            // Any change to the page list re-clamps the current index and re-raises the navigation
            // properties; with index 4 and the pages cut to three, the index becomes 2.
            CarouselPages.CollectionChanged += (sender, args) => MoveCarouselTo(_carouselIndex);
        }

        public bool DisplaySubscription
        {
            set => SetProperty(ref _isVisible, value);
        }

        public IMvxCommand HelpCommand { get; }

        public IMvxCommand OpenInstrumentSelectionPopup { get; }

        public OfflineStateViewModel OfflineStateViewModel { get; }

        public MvxObservableCollection<IContentItemViewModel> CarouselPages { get; }

        public MvxObservableCollection<IContentStripViewModel> ContentStrips { get; private set; }

        public MvxObservableCollection<IContentItemViewModel> TypedCarousels => CarouselPages;

        public int CarouselIndex => _carouselIndex;

        public bool CanGoPrev => _carouselIndex > 0;

        public bool CanGoNext => _carouselIndex < CarouselPages.Count - 1;

        public IMvxCommand MovePreviousCommand { get; }

        public IMvxCommand MoveNextCommand { get; }

        public bool IHaveInternet
        {
            get => _iHaveInternet;
            set => SetProperty(ref _iHaveInternet, value);
        }

        public bool IsHelpVisible
        {
            set => SetProperty(ref _isVisible, value);
        }

        /// <summary>
        /// Whether the discover screen shows the text under its continue-listening item.
        /// </summary>
        public bool IsShowDescriptionText
        {
            get => _isShowDescriptionText;
            set => SetProperty(ref _isShowDescriptionText, value);
        }

        /// <summary>
        /// True when the user's profile holds at least one instrument.
        /// </summary>
        private bool HasSelectedInstruments => _profileManager.Profile?.Instruments?.Count > 0;

        public override async Task Initialize()
        {
            await base.Initialize();
            // The device's player with the push service, and the signed-in user on it.
            await _notificationService.Initialize();
            // Attaches only when a profile exists and its UserId is a non-null string.
            if (_profileManager.Profile?.UserId is string userId)
                await _notificationService.AttachUserProfile(userId);
            await DoRefresh();
        }

        /// <summary>
        /// The carousel shows the page at the index, kept within its pages.
        /// </summary>
        private void MoveCarouselTo(int index)
        {
            // With five pages, index -1 becomes 0 and index 7 becomes 4; with no pages, Min gives
            // -1 and Max lifts it to 0.
            _carouselIndex = Math.Max(0, Math.Min(index, CarouselPages.Count - 1));
            RaisePropertyChanged(nameof(CarouselIndex));
            RaisePropertyChanged(nameof(CanGoPrev));
            RaisePropertyChanged(nameof(CanGoNext));
        }

        /// <summary>
        /// Loads the discover strips and carousel pages into this view.
        /// </summary>
        public async Task DoRefresh()
        {
            // This view is passed to the loader as the IDiscoveryView it works on; Initialize, the
            // offline view and connectivity changes all reload through here.
            await _contentLoader.Load(this);
        }
    
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            // ViewAppearing is async void, so this catch keeps a failing connectivity lookup from
            // escaping; the failure is only logged.
            try
            {
                var connection = CrossConnectivity.Current;
                this.IHaveInternet = connection.IsConnected;
                connection.ConnectivityChanged += Connectivity_ConnectivityChanged;
                
                // Re-read on every appearance, so it follows the profile's instruments as they are
                // at that moment.
                this.DisplaySubscription = this.HasSelectedInstruments;
            }
            catch (Exception ex)
            {
                LogWarn(nameof(ViewAppearing), "{0}", ex);
            }
        }

        private async void Connectivity_ConnectivityChanged(object sender,
            Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            // Each change, whether the connection is gained or lost, sets the flag and then
            // reloads content.
            this.IHaveInternet = e.IsConnected;
            await this.DoRefresh();
        }

        public override void Prepare(NavLink link)
        {
            _link = link;
        }
    }
}
