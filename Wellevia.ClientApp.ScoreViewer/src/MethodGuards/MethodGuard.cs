using System;

namespace Wellevia.Platform.MethodGuards
{
    /// <summary>
    /// Guards a method's assumptions: a condition that does not hold stops the method.
    /// </summary>
    public static class MethodGuard
    {
        /// <summary>
        /// Throws an InvalidOperationException with the message when the condition is false.
        /// </summary>
        public static void EnsureCondition(bool condition, string message)
        {
            if (!condition)
            {
                throw new InvalidOperationException(message);
            }
        }
    }
}
