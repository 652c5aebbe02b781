/*
 * Exception for file storage failures; its three constructors pass the message and inner exception
 * straight to the base.
 */
using System;

namespace Wellevia.ClientApp.Core.Exceptions
{
    public class FileStorageException : Exception
    {
        #region Constructors

        public FileStorageException()
        { }

        public FileStorageException(string message)
            : base(message)
        { }

        public FileStorageException(string message, Exception innerException)
            : base(message, innerException)
        { }
        #endregion
    }
}
