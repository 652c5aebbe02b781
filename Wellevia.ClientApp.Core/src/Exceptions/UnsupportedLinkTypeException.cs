using System;

namespace Wellevia.ClientApp.Core.Exceptions
{
    /// <summary>
    /// Raised when a score link type has no preparer, or its model cannot be saved.
    /// </summary>
    public class UnsupportedLinkTypeException : Exception
    {
        #region Constructors

        public UnsupportedLinkTypeException(string message)
            : base(message)
        { }
        #endregion
    }
}
