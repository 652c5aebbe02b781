/*
 * Refit interface for Stripe subscription checkout: plans are read without an Authorization
 * header, while creating and completing a checkout session both declare the Bearer header.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Subscription;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IStripePaymentApi
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
		[Get("/v3/stripeSubscription/plans")]
		Task<IEnumerable<PromotionPlanModel>> GetPlans();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/stripeSubscription/session")]
        [Headers("Authorization: Bearer")]
        Task<StripeCheckoutSessionCreateModel> CreateCheckoutSession(StripeCheckoutSessionCreateModel inputModel);

        /// <summary>
        /// The session id is placed in the route and the POST carries no body.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/stripeSubscription/session/{checkoutSessionId}/complete")]
        [Headers("Authorization: Bearer")]
        Task<StripeSubscriptionCreateResponse> CompleteCheckoutSession(string checkoutSessionId);
    }
}
