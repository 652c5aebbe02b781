/*
 * Reports a subscription status together with a subscription id and a payment intent client
 * secret, as three plain settable properties with no logic.
 */
using Wellevia.Shared;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts.Subscription
{
    public class StripeSubscriptionStatusModel
    {
        /// <summary>
        /// An enum field; until assigned, it holds the member with value 0.
        /// </summary>
        private StripeSubscriptionStatus _status;
        /// <summary>
        /// Null until set; nothing checks that it matches Status.
        /// </summary>
        private string _subscriptionId;
        private string _paymentIntentClientSecret;

        public StripeSubscriptionStatus Status { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._status; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._status = value; } }

        public string SubscriptionId { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._subscriptionId; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._subscriptionId = value; } }

        public string PaymentIntentClientSecret { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._paymentIntentClientSecret; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._paymentIntentClientSecret = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StripeSubscriptionStatusModel()
        {
        }
    }
}
