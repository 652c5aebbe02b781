/*
 * Exception raised by the data store code, for example when a connection is asked for before a
 * user id is set. It adds nothing to Exception.
 */
using System;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Services
{
    public class DataStoreException : Exception
    {
        public DataStoreException()
        {
        }

        public DataStoreException(string message)
            : base(message)
        {
        }

        public DataStoreException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
