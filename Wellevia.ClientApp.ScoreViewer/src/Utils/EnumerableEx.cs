using System;
using System.Collections.Generic;

namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    public static class EnumerableEx
    {
        /// <summary>
        /// Yields from inclusive to exclusive, so Range(2, 5) gives 2, 3, 4; from &gt;= to yields
        /// nothing.
        /// </summary>
        public static IEnumerable<int> Range(int from, int to)
        {
            var step = 1;
            var current = from;
            while (current < to)
            {
                yield return current;
                // Checked addition throws OverflowException instead of wrapping when current reaches
                // int.MaxValue.
                current = checked(current + step);
            }
        }
    }
}
