using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.Utils
{
    public partial class UicEqComparer : IEqualityComparer<ulong>
    {
        /// <summary>
        /// The mask keeps the low 31 bits.
        /// </summary>
        private const int MASKINST = 0x7fffffff;

        public bool Equals(ulong x, ulong y)
        {
            return x == y;
        }

        /// <summary>
        /// Folds the high half onto the low one and keeps the hash non-negative.
        /// </summary>
        public int GetHashCode(ulong obj)
        {
            return (int)((obj ^ (obj >> 32)) & MASKINST);
        }
    }
}
