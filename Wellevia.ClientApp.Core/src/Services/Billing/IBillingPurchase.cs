/*
 * Contract for in-app subscription purchasing: store product info per subscription type, buying, a
 * validity check for the user, initialisation of subscription info and a yearly discount figure.
 */
using System.Threading.Tasks;
using Wellevia.Shared;
using Wellevia.ClientApp.Core.ViewModels;
using Plugin.InAppBilling;

namespace Wellevia.ClientApp.Core.Services.Billing
{
    public interface IBillingPurchase
    {
        InAppBillingProduct GetSubscriptionInfo(SubscriptionType type);
        Task<ActionResult> BuySubscriptionAsync(SubscriptionType type);
        Task<bool> UserHasValidSubscriptions();
        Task<bool> InitSubscriptionsInfoAsync();
        double GetYearlyDiscount();
    }
}
