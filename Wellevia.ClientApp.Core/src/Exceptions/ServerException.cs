using System;

namespace Wellevia.ClientApp.Core.Exceptions
{
    /// <summary>
    /// The server did not deliver what was asked for.
    /// </summary>
    public class ServerException : Exception
    {
        public ServerException(string message) : base(message)
        {
        }
    }
}
