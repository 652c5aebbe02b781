/*
 * Hooks a subscription purchase flow exposes as settable callbacks: two synchronous actions for
 * unregistered users and an async renewal.
 */
using System;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services.Billing
{
    public interface IBuySubscriptionFlow
    {
        Action UnregisteredUserBuyAttachedSubscription { get; set; }
        Action UnregisteredUserBuySubscription { get; set; }
        Func<Task> UserRenewSubscription { get; set; }
    }
}
