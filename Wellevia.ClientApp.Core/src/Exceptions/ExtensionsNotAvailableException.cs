using System;

namespace Wellevia.ClientApp.Core.Exceptions
{
    /// <summary>
    /// Raised when the server rejects a request because the extensions it needs are not available.
    /// </summary>
    public class ExtensionsNotAvailableException : Exception
    {
    }
}
