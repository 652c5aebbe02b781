/*
 * Pairs a PriceSpecType with a decimal Value, which defaults to 0 and is not range-checked here.
 */
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class PriceSpec
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PriceSpecType _type;
        public PriceSpecType Type { get => _type; set => _type = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _value;
        public decimal Value { get => _value; set => _value = value; }
    }
}
