/*
 * Declares the Stripe checkout steps: listing promotion plans, creating a checkout session for a
 * product id, and completing it by session id to get a subscription response.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Subscription;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IStripeService
    {
        Task<IEnumerable<PromotionPlanModel>> GetPlans();

        Task<StripeCheckoutSessionCreateModel> CreateCheckoutSession(string productId);

        Task<StripeSubscriptionCreateResponse> CompleteCheckoutSession(string sessionId);
    }
}
