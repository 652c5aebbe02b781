using System;

namespace Wellevia.ClientApp.Core.Exceptions
{
    /// <summary>
    /// Raised when a request is refused because it comes from outside the area the application
    /// serves.
    /// </summary>
    public class GeoblockingRequestException : Exception
    {
    }
}
