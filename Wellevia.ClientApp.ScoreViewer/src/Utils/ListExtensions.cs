using System.Collections.Generic;
using System.Linq;

namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    public static class ListExtensions
    {
        /// <summary>
        /// Consecutive groups of count items, the last one shorter when they run out. With five
        /// items and count 2, it yields {0,1}, {2,3}, {4}.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Split<T>(this IList<T> source, int count)
        {
            for (var i = 0; i < source.Count; i += count)
            {
                yield return source.Skip(i).Take(count);
            }
        }

        /// <summary>
        /// The index of the first item the comparer finds equal to the item, or -1.
        /// </summary>
        public static int IndexOf<T>(this IList<T> source, T item, IEqualityComparer<T> comparer)
        {
            for (var i = 0; i < source.Count; i++)
            {
                if (comparer.Equals(source[i], item))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Yields source[start], source[start + step] and so on; step must be positive or the loop
        /// never ends.
        /// </summary>
        public static IEnumerable<T> Skip<T>(this IList<T> source, int start, int step)
        {
            for (var i = start; i < source.Count; i += step)
            {
                yield return source[i];
            }
        }

    }
}
