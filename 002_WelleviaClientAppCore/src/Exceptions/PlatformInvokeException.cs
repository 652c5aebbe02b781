using System;

namespace Wellevia.ClientApp.Core.Exceptions
{
    /// <summary>
    /// Raised when a call into platform-specific code fails; adds no data beyond the standard
    /// exception members.
    /// </summary>
    public class PlatformInvokeException : Exception
    {
        #region Constructors

        public PlatformInvokeException()
        { }

        public PlatformInvokeException(string message)
            : base(message)
        { }

        /// <summary>
        /// Wrap the platform's own exception here so the original cause survives for logging.
        /// </summary>
        public PlatformInvokeException(string message, Exception innerException)
            : base(message, innerException)
        { }

        #endregion
    }
}
