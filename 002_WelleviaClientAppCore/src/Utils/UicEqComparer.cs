using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.Utils
{
    public partial class UicEqComparer : IEqualityComparer<ulong>
    {
        /// <summary>
        /// The mask keeps the low 31 bits.
        /// </summary>
        private const int MASKINST = 0x7fffffff;
    }
}
