using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;

namespace Wellevia.ClientApp.Core.Services.Billing
{
    public static class BillingServiceExtensions
    {
        /// <summary>
        /// Shows the pricing screen, which describes the subscription and offers it for purchase.
        /// </summary>
        public static Task ShowKitePurchaseDescription(this IBillingService billingService)
        {
            return Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<FlowAPricingViewModel, PricingParams>(new PricingParams());
        }
    }
}
