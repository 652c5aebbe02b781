/*
 * Expresses a billing period as an interval unit paired with a count. IntervalCount is not
 * checked, so 0 or negative values are stored as given.
 */
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class BillingTimespan
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SubscriptionInterval _interval;
        public SubscriptionInterval Interval { get => _interval; set => _interval = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _intervalCount;
        public int IntervalCount { get => _intervalCount; set => _intervalCount = value; }
    }
}
