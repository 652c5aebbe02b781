using System;

namespace Wellevia.ClientApp.Core.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Hands the value back, or throws ArgumentNullException naming the argument when it is
        /// null; for constructor checks.
        /// </summary>
        public static T NotNull<T>(this T value, string argumentName) where T : class
        {
            return value ?? throw new ArgumentNullException(argumentName);
        }
    }
}
