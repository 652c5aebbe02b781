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
            var num = from;
            while (num < to)
            {
                yield return num;
                // Checked addition throws OverflowException instead of wrapping when num reaches
                // int.MaxValue.
                num = checked(num + step);
            }
        }
    }
}
