using System;

namespace Wellevia.ClientApp.Mac.Macros
{
    /// <summary>
    /// Marks a field, property or method with the logging category its activity belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class MAttribute : Attribute
    {
        public LoggingFlags Log { get; set; }
    }
}
