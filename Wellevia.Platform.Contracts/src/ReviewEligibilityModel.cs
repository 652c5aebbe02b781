/*
 * Reports whether a review prompt may be shown, the hours counted in the product and when
 * eligibility should next be checked. No rule here links these values; the model only carries
 * them.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    public class ReviewEligibilityModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isEligibleToShowPrompt;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _hourSpentInProduct;

        /// <summary>
        /// A DateTimeOffset that is never set reads as DateTimeOffset.MinValue rather than null,
        /// since the type is not nullable.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTimeOffset _nextPlannedEligibilityCheck;

        public bool IsEligibleToShowPrompt { [MethodImpl(MethodImplOptions.NoInlining)] get => _isEligibleToShowPrompt; [MethodImpl(MethodImplOptions.NoInlining)] set => _isEligibleToShowPrompt = value; }

        public int HourSpentInProduct { [MethodImpl(MethodImplOptions.NoInlining)] get => _hourSpentInProduct; [MethodImpl(MethodImplOptions.NoInlining)] set => _hourSpentInProduct = value; }

        public DateTimeOffset NextPlannedEligibilityCheck { [MethodImpl(MethodImplOptions.NoInlining)] get => _nextPlannedEligibilityCheck; [MethodImpl(MethodImplOptions.NoInlining)] set => _nextPlannedEligibilityCheck = value; }
    }
}
