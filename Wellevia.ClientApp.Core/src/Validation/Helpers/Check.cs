/*
 * Guard helpers that throw ArgumentNullException for null and ArgumentException for an empty
 * string or collection, naming the checked argument.
 */
namespace Wellevia.ClientApp.Core.Validation.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public static class Check
    {
        public static class Argument
        {
            /// <summary>
            /// NoInlining stops the JIT from inlining each guard, so each one keeps its own stack
            /// frame.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void IsNotNull(object argument, string argumentName)
            {
                if (argument == null)
                {
                    throw new ArgumentNullException(argumentName);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void IsNotEmpty(string argument, string argumentName)
            {
                // Null is checked first, so a null string gets ArgumentNullException rather than a
                // NullReferenceException from Length.
                IsNotNull(argument, argumentName);
                // Only length zero fails; a whitespace-only string passes.
                if (argument.Length == 0)
                {
                    throw new ArgumentException("String argument is empty", argumentName);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void IsNotEmpty<T>(ICollection<T> argument, string argumentName)
            {
                // The same null-first order applies, and only a count of zero fails.
                IsNotNull(argument, argumentName);
                if (argument.Count == 0)
                {
                    throw new ArgumentException("Collection argument is empty", argumentName);
                }
            }
        }
    }
}
