using System;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Analytics;
using Wellevia.ClientApp.Core.Services.Connectivity;
using Wellevia.ClientApp.Core.Services.Discovery;
using Wellevia.ClientApp.ScoreViewer.Shared.Helpers;
using Wellevia.ClientApp.Core.Services.Navigation;
using Wellevia.ClientApp.Core.Services.Profiles;
using Wellevia.ClientApp.Core.Services.Tutorials;
using Wellevia.ClientApp.Core.ViewModels.Billing;
using Wellevia.ClientApp.Core.ViewModels.Instrument;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.Core.ViewModels.Quickstart;
using Wellevia.ClientApp.Core.ViewModels.Repertoire;
using Wellevia.ClientApp.Core.ViewModels.Tutorials;
using Wellevia.ContractsV2.Discovery;
using Wellevia.IoC;
using Wellevia.Exceptions;
using Wellevia.ClientApp.Core.ViewModels.Tutorials.Steps;
using Wellevia.ClientApp.Core.Services.Analytics.Consolidated;
using Wellevia.ClientApp.Core.Services.Features;
using Wellevia.Themes;
using Wellevia.ClientApp.Core.Services.InapBilling;
using Wellevia.ClientApp.Core.Services.Subscriptions;
using Wellevia.ClientApp.Core.Services.Preview;
using Wellevia.ClientApp.Core.Services.Resources;
using Wellevia.Contracts.Analytics;
using Wellevia.Contracts.Billing;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.Models.DynamicSeats;
using Wellevia.ClientApp.Core.ViewModels.DynamicSeats;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class MainViewModel : AppViewModel, IRefreshableViewModel, IDiscoveryView
    {
        private readonly IContentLoader _contentLoader;
        private readonly ITutorialPopupService _tutorialPopupService;
        private readonly IDeviceSettings _deviceSettings;
        private readonly INotificationService _notificationService;
        private readonly IBillingService _billingService;
        private readonly IDynamicSeatsService _dynamicSeatsService;

        private bool _iHaveInternet;
        private NavLink _link;
        private bool _isVisible;

        /// <summary>
        /// DisplaySubscription and IsHelpVisible write the same field, so whichever is set last
        /// wins for both.
        /// </summary>
        public bool DisplaySubscription
        {
            set => SetProperty(ref _isVisible, value);
        }

        public IMvxCommand HelpCommand { get; }

        public IMvxCommand OpenInstrumentSelectionPopup { get; }

        public OfflineStateViewModel OfflineStateViewModel { get; }

        public MvxObservableCollection<IContentItemViewModel> CarouselPages { get; }

        public MvxObservableCollection<IContentStripViewModel> ContentStrips { get; private set; }

        public bool IHaveInternet
        {
            set => SetProperty(ref _iHaveInternet, value);
        }

        public bool IsHelpVisible
        {
            set => SetProperty(ref _isVisible, value);
        }
    
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            try
            {
                // The handler is added on every appearance with no matching removal here, so
                // repeated appearances stack handlers and each change refreshes once per handler.
                var connection = base.GetService<IConnectivity>();
                this.IHaveInternet = connection.IsOnline;
                connection.ConnectivityChanged += Connectivity_ConnectivityChanged;
                
                // Subscription display follows whether any instruments are selected at the moment
                // the view appears.
                this.DisplaySubscription = this.HasSelectedInstruments;
            }
            catch (Exception ex)
            {
                this.LogWarning(ex);
            }
        }

        /// <summary>
        /// Async void event handler: an exception from Refresh is not caught here.
        /// </summary>
        private async void Connectivity_ConnectivityChanged(object sender,
            Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            // Updates the flag before refreshing so content loads against the new connection
            // state.
            this.IHaveInternet = e.IsConnected;
            await this.Refresh();
        }

        public override void Prepare(NavLink link)
        {
            // Stored for later use; nothing is loaded in Prepare itself.
            _link = link;
        }
    }
}
