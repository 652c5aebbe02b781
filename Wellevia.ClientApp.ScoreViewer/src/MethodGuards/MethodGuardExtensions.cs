using System;
using System.Collections.Generic;

namespace Wellevia.Platform.MethodGuards
{
    /// <summary>
    /// Argument checks for method entry.
    /// </summary>
    public static class MethodGuardExtensions
    {
        /// <summary>
        /// Throws ArgumentNullException for a null list and ArgumentException for an empty one.
        /// </summary>
        public static void MustNotBeNullOrEmpty<T>(this ICollection<T> value, string argumentName)
        {
            if (value == null)
                throw new ArgumentNullException(argumentName);
            if (value.Count == 0)
                throw new ArgumentException("At least one item is required.", argumentName);
        }
    }
}
