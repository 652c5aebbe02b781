/*
 * Collects the inputs for creating a Stripe checkout session: plan, product, session id, redirect
 * URLs, whether the user is already subscribed, and the session mode. Properties are plain field
 * accessors with no validation. URLs are not checked for format, and strings stay null until set.
 */
using Wellevia.Shared;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts.Subscription
{
    public class StripeCheckoutSessionCreateModel
    {
        private string _planId;
        private string _productId;
        private string _checkoutSessionId;
        private string _successUrl;
        private string _cancelUrl;
        /// <summary>
        /// Defaults to false when not set, so omitting it reads as not subscribed.
        /// </summary>
        private bool _isUserSubscribed;
        /// <summary>
        /// An enum field, so until assigned it holds the StripeCheckoutSessionMode member whose
        /// value is 0, which may not be the mode a caller intends.
        /// </summary>
        private StripeCheckoutSessionMode _checkoutSessionMode;

        public string PlanId { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._planId; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._planId = value; } }

        public string ProductId { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._productId; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._productId = value; } }

        public string CheckoutSessionId { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._checkoutSessionId; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._checkoutSessionId = value; } }

        public string SuccessUrl { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._successUrl; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._successUrl = value; } }

        public string CancelUrl { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._cancelUrl; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._cancelUrl = value; } }

        public bool IsUserSubscribed { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._isUserSubscribed; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._isUserSubscribed = value; } }

        public StripeCheckoutSessionMode CheckoutSessionMode { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._checkoutSessionMode; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._checkoutSessionMode = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StripeCheckoutSessionCreateModel()
        {
        }
    }
}
