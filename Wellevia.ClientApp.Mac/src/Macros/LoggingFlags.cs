using System;

namespace Wellevia.ClientApp.Mac.Macros
{
    /// <summary>
    /// Logging categories a member marked with <see cref="MAttribute"/> belongs to.
    /// </summary>
    [Flags]
    public enum LoggingFlags
    {
        None = 0,
        General = 1,
        MacOs = 2,
        Bindings = 4,
        IBOutlets = 8
    }
}
