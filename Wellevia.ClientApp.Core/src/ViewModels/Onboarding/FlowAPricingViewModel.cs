/*
 * Drives the flow A onboarding pricing screen on top of the shared pricing base class. The
 * constructor reads the caption and carousel screens from managed content. It also wraps the base
 * login and restore commands as single-entry link sources for the view. Carousel taps set the
 * selected index, and the setter writes a debug log entry for the item shown. Skipping may open
 * the main screen before closing this one. A successful purchase registers the post-auth link with
 * the sign-in manager and then opens the sign-up step.
 */
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.Validation.Annonations;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    [Onboarding]
    public class FlowAPricingViewModel : BasePricingViewModel
    {
        private readonly ISignInManager _signInManager;
        private MvxObservableCollection<OnboardingCarouselItem> _onboardingCarouselItems;
        private IEnumerable<LinkTextModel> _alreadyHaveAccountSource;
        private IEnumerable<LinkTextModel> _restoreSubscriptionSource;
        private int _selectedCarouselIndex;

        public FlowAPricingViewModel(IMvxNavigationService mvxNavigationService, IDialogService dialogService,
            IMvxLogProvider mvxLogProvider, IBillingService billingService, IAppSettingsService appSettingsService,
            IReceiptManager receiptManager, IUserProfileManager userProfileManager,
            IManagedContentProviderService managedContentProviderService, ISignInManager signInManager)
            : base(mvxNavigationService, dialogService, mvxLogProvider, billingService, appSettingsService,
                receiptManager, userProfileManager, managedContentProviderService)
        {
            _signInManager = signInManager;

            // A null page leaves the caption null and the carousel empty rather than throwing,
            // because of the null-conditional reads and the empty-list fallback.
            var page = _managedContentProviderService.GetPricingPageFlowAContent();
            CaptionText = page?.Caption;
            OnboardingCarouselItems = new MvxObservableCollection<OnboardingCarouselItem>(page?.Screen ?? new List<OnboardingCarouselItem>());
            AlreadyHaveAccountSource = new List<LinkTextModel> { new LinkTextModel { Text = AppResource.Login, Command = LoginCommand } };
            RestoreSubscriptionSource = new List<LinkTextModel> { new LinkTextModel { Text = AppResource.RestoreSubscription, Command = RestoreSubscriptionCommand } };
            // The command only assigns the index, so tap logging happens in the
            // SelectedCarouselIndex setter rather than here.
            SelectItemTapCommand = new MvxCommand<int>(index => SelectedCarouselIndex = index);
        }

        public string LoginButtonTitle => AppResource.Login;

        public string RestoreSubscriptionLabel => AppResource.RestoreSubscription;

        /// <summary>
        /// The carousel item shown; each one shown is tracked.
        /// </summary>
        public int SelectedCarouselIndex
        {
            get => _selectedCarouselIndex;
            set
            {
                SetProperty(ref _selectedCarouselIndex, value);
                // This call runs even when SetProperty finds the value unchanged, so selecting the
                // same index twice logs it twice. An out-of-range value is still stored, but
                // CarouselItemShown ignores it.
                CarouselItemShown(value);
            }
        }

        public IMvxCommand<int> SelectItemTapCommand { get; }

        public MvxObservableCollection<OnboardingCarouselItem> OnboardingCarouselItems
        {
            get
            {
                return _onboardingCarouselItems;
            }
            private set
            {
                _onboardingCarouselItems = value;
            }
        }

        public IEnumerable<LinkTextModel> AlreadyHaveAccountSource
        {
            get
            {
                return _alreadyHaveAccountSource;
            }

            private set
            {
                SetProperty(ref _alreadyHaveAccountSource, value);
            }
        }

        public IEnumerable<LinkTextModel> RestoreSubscriptionSource
        {
            get
            {
                return _restoreSubscriptionSource;
            }

            private set
            {
                SetProperty(ref _restoreSubscriptionSource, value);
            }
        }

        /// <summary>
        /// Out-of-range indexes, a null collection and null items all make this a no-op. With three
        /// items, index 3 logs nothing, while index 1 logs the index 1 and the second item's Title
        /// as theme.
        /// </summary>
        public void CarouselItemShown(int index)
        {
            // track onboarding_carousel_view
            if (OnboardingCarouselItems != null && index >= 0 && index < OnboardingCarouselItems.Count)
            {
                var carouselItem = OnboardingCarouselItems[index];

                if (carouselItem != null)
                {
                    var additionalArgs = new Dictionary<string, object>()
                    {
                        { "index", index},
                        { "theme", carouselItem.Title}
                    };

                    _log.DebugConditional($"onboarding_carousel_view {additionalArgs["index"]} {additionalArgs["theme"]}");
                }
            }
        }

        /// <summary>
        /// Skipping leaves pricing; with the redirect flag the discover screen is opened first.
        /// </summary>
        protected override async Task Skip()
        {
            // Navigate is awaited before Close, so the main screen is opened first. The Close call
            // runs whether or not the flag is set.
            if (ShouldRedirectToDiscoverOnSkip)
                await _mvxNavigationService.Navigate<MainViewModel>();

            await _mvxNavigationService.Close(this);
        }

        /// <summary>
        /// After a purchase the flow A sign-up step creates the account the subscription belongs to.
        /// </summary>
        protected override async Task OnSubscribed()
        {
            // A false result ends the method here, with no link registration and no sign-up
            // navigation.
            if (!await BuySelectedSubscription())
                return;

            // The same post-auth link is given to the sign-in manager and passed in SignUpParams.
            // Registration finishes before navigation starts.
            _signInManager.InitPostAuthLink(_postAuthNavLink);
            await _mvxNavigationService.Navigate<FlowASignUpStepViewModel, SignUpParams>(new SignUpParams { PostAuthNavLink = _postAuthNavLink });
        }
    }
}
