/*
 * Exception for asset failures; its three constructors pass the message and inner exception
 * straight to the base.
 */
using System;

namespace Wellevia.ClientApp.Core.Exceptions
{
    public class AssetException : Exception
    {
        #region Constructors

        public AssetException()
        { }

        public AssetException(string message)
            : base(message)
        { }

        public AssetException(string message, Exception innerException)
            : base(message, innerException)
        { }

        #endregion
    }
}
