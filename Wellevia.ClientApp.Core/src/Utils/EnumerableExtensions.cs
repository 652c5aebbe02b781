using System.Collections.Generic;
using System.Linq;

namespace Wellevia.ClientApp.Core.Utils
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// True for a null sequence and for one without items.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }
    }
}
