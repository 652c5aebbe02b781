/*
 * Drives the flow B pricing screen through BasePricingViewModel. The constructor reads the flow B
 * pricing page once and takes its first screen item as the cover. It sets Title, the base
 * CaptionText and CanRestore from that page and from the billing service. Skip leaves the screen,
 * opening MainViewModel first when the base class's redirect flag is set. OnSubscribed buys the
 * selected plan through the base class. Only a successful purchase moves on to the flow B sign-up
 * step, carrying the same post-auth link.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Cms;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Cms;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.Shared;
using MvvmCross.Logging;
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Services.Billing;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    [Onboarding]
    public class FlowBPricingViewModel : BasePricingViewModel
    {
        /// <summary>
        /// Computed once in the constructor; being get-only, it keeps that value for the view
        /// model's lifetime.
        /// </summary>
        public bool CanRestore { get; }

        public string Title { get; private set; }
        public OnboardingCarouselItem CoverModel { get; private set; }

        public FlowBPricingViewModel(IMvxNavigationService mvxNavigationService, IDialogService dialogService,
            IMvxLogProvider mvxLogProvider, IBillingService billingService, IAppSettingsService appSettingsService,
            IReceiptManager receiptManager, IUserProfileManager userProfileManager,
            IManagedContentProviderService managedContentProviderService)
            : base(mvxNavigationService, dialogService, mvxLogProvider, billingService, appSettingsService,
                receiptManager, userProfileManager, managedContentProviderService)
        {
            var page = _managedContentProviderService.GetPricingPageFlowBContent();
            CoverModel = page?.Screen?.FirstOrDefault();
            // The title falls back to the caption. A cover with a null Title and a caption "Plans"
            // gives Title "Plans", while CaptionText is always the caption itself.
            Title = CoverModel?.Title ?? page?.Caption;
            CaptionText = page?.Caption;
            // Restoring needs a store to ask.
            CanRestore = !string.IsNullOrEmpty(billingService.StoreName);
        }

        /// <summary>
        /// Skipping leaves pricing; with the redirect flag the discover screen is opened first.
        /// </summary>
        protected override async Task Skip()
        {
            // ShouldRedirectToDiscoverOnSkip comes from the base class; when it is false the
            // screen is only closed.
            if (ShouldRedirectToDiscoverOnSkip)
                await _mvxNavigationService.Navigate<MainViewModel>();

            await _mvxNavigationService.Close(this);
        }

        /// <summary>
        /// After a purchase the flow B sign-up step creates the account the subscription belongs to.
        /// </summary>
        protected override async Task OnSubscribed()
        {
            // A false result from the base purchase leaves the user on the pricing screen with no
            // navigation.
            if (!await BuySelectedSubscription())
                return;

            // Passes _postAuthNavLink on in SignUpParams, so the sign-up step can send the user on
            // to the same destination.
            await _mvxNavigationService.Navigate<FlowBSignUpStepViewModel, SignUpParams>(new SignUpParams { PostAuthNavLink = _postAuthNavLink });
        }
    }
}
