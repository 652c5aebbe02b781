/*
 * Wraps the injected Stripe payment API for subscriptions: it lists promotion plans, opens a
 * checkout session for a chosen plan and completes a session by its id. All three calls go through
 * the platform wrapper's Invoke2 with maskCancelled set to false, and the service holds no state
 * of its own between calls.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Subscription;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services
{
    public class StripeService : IStripeService
    {
        #region Fields

        private readonly IPlatformInvoke<IStripePaymentApi> _stripeApi;
        /// <summary>
        /// Supplies the success and cancel return links that go into each checkout session.
        /// </summary>
        private readonly AppLinks _appLinks;

        #endregion

        #region Properties

        #endregion

        #region Events

        #endregion

        #region Lifecycle

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StripeService(
            IPlatformInvoke<IStripePaymentApi> stripeApi,
            AppLinks appLinks)
        {
            _stripeApi = stripeApi;
            _appLinks = appLinks;
        }
        #endregion

        #region IStripeService implementation

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<IEnumerable<PromotionPlanModel>> GetPlans()
        {
            return _stripeApi.Invoke2(api => api.GetPlans(), maskCancelled: false);
        }

        /// <summary>
        /// The id is the plan the user picked; the payment page returns to the app's success or
        /// cancel link.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<StripeCheckoutSessionCreateModel> CreateCheckoutSession(string productId)
        {
            // The mode is always Subscription, so every session made here is for a recurring plan
            // rather than a one-off payment.
            var inputModel = new StripeCheckoutSessionCreateModel
            {
                PlanId = productId,
                SuccessUrl = _appLinks.StripeCheckoutSuccess,
                CancelUrl = _appLinks.StripeCheckoutCancel,
                CheckoutSessionMode = StripeCheckoutSessionMode.Subscription
            };

            // The lambda captures inputModel, which is fully built before the call is made.
            return _stripeApi.Invoke2(api => api.CreateCheckoutSession(inputModel), maskCancelled: false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<StripeSubscriptionCreateResponse> CompleteCheckoutSession(string sessionId)
        {
            // The session id is passed through unchanged; nothing is checked here, including null
            // or empty values.
            return _stripeApi.Invoke2(api => api.CompleteCheckoutSession(sessionId), maskCancelled: false);
        }

        #endregion
    }
}
