/*
 * Describes one subscription plan price offered to a client. It holds the amount twice as decimal
 * values and twice as long values, together with formatted text, currency, billing interval, trial
 * and coupon details. Every settable property simply stores into its field with no validation or
 * cross-checking. Nothing ties Amount to StripeAmount, AmountFormatted to Amount, or HasDiscount
 * to the two amounts, so whoever fills the model must keep them consistent.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts.Subscription
{
    public class PromotionPlanModel
    {
        private string _id;
        /// <summary>
        /// FullAmount and Amount are nullable decimals and stay null until assigned, so readers
        /// must handle a plan with no price set.
        /// </summary>
        private decimal? _fullAmount;
        private decimal? _amount;
        /// <summary>
        /// StripeAmount and StripeFullAmount use long? instead of decimal, so they hold only whole
        /// numbers; any conversion from the decimal amounts happens outside this class.
        /// </summary>
        private long? _stripeAmount;
        private long? _stripeFullAmount;
        /// <summary>
        /// A plain bool, false until set; it is stored on its own, not computed from the amounts.
        /// </summary>
        private bool _hasDiscount;
        private string _stripeCouponId;
        private string _stripeProductId;
        private string _amountFormatted;
        private string _fullAmountFormatted;
        private string _currency;
        private string _interval;
        /// <summary>
        /// Non-nullable, so an unset interval count reads as 0 rather than null; the same holds for
        /// CouponDuration.
        /// </summary>
        private long _intervalCount;
        /// <summary>
        /// Nullable, so an absent value (null) can be told apart from an explicit 0.
        /// </summary>
        private long? _trialPeriodDays;
        private long _couponDuration;

        public string Id { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._id; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._id = value; } }

        public decimal? FullAmount { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._fullAmount; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._fullAmount = value; } }

        public decimal? Amount { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._amount; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._amount = value; } }

        public long? StripeAmount { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._stripeAmount; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._stripeAmount = value; } }

        public long? StripeFullAmount { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._stripeFullAmount; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._stripeFullAmount = value; } }

        public bool HasDiscount { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._hasDiscount; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._hasDiscount = value; } }

        public string StripeCouponId { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._stripeCouponId; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._stripeCouponId = value; } }

        public string StripeProductId { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._stripeProductId; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._stripeProductId = value; } }

        public string AmountFormatted { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._amountFormatted; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._amountFormatted = value; } }

        public string FullAmountFormatted { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._fullAmountFormatted; } }

        public string Currency { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._currency; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._currency = value; } }

        public string Interval { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._interval; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._interval = value; } }

        public long IntervalCount { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._intervalCount; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._intervalCount = value; } }

        public long? TrialPeriodDays { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._trialPeriodDays; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._trialPeriodDays = value; } }

        public long CouponDuration { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._couponDuration; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._couponDuration = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PromotionPlanModel()
        {
        }
    }
}
