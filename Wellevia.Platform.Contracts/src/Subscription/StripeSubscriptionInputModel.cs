/*
 * Holds the four Stripe identifiers a caller supplies for a subscription. Each is a string stored
 * as given with no validation, so any of them may be null or empty.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts.Subscription
{
    public class StripeSubscriptionInputModel
    {
        private string _stripeTokenId;
        private string _stripePlanId;
        /// <summary>
        /// Nothing in this class requires a coupon, so null passes through unchanged; the same
        /// holds for the other three ids.
        /// </summary>
        private string _stripeCouponId;
        private string _stripeProductId;

        public string StripeTokenId { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._stripeTokenId; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._stripeTokenId = value; } }

        public string StripePlanId { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._stripePlanId; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._stripePlanId = value; } }

        public string StripeCouponId { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._stripeCouponId; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._stripeCouponId = value; } }

        public string StripeProductId { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._stripeProductId; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._stripeProductId = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StripeSubscriptionInputModel()
        {
        }
    }
}
