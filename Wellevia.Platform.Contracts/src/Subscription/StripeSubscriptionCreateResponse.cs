/*
 * Pairs a receipt with a subscription status. Both are plain settable properties, and the
 * constructor leaves Receipt null.
 */
using Wellevia.Shared;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts.Subscription
{
    public class StripeSubscriptionCreateResponse
    {
        private ReceiptModel _receipt;
        /// <summary>
        /// Until assigned, this holds the enum member whose value is 0.
        /// </summary>
        private StripeSubscriptionStatus _status;

        public ReceiptModel Receipt { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._receipt; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._receipt = value; } }

        public StripeSubscriptionStatus Status { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._status; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._status = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StripeSubscriptionCreateResponse()
        {
        }
    }
}
