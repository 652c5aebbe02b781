using System;

namespace Wellevia.ClientApp.Core.Exceptions
{
    /// <summary>
    /// The instrument is no longer available on the server.
    /// </summary>
    public class InstrumentNotAvailableException : Exception
    {
        public InstrumentNotAvailableException(string instrumentRef, Exception innerException)
            : base($"The instrument {instrumentRef} is no longer available", innerException)
        {
            InstrumentRef = instrumentRef;
        }

        public string InstrumentRef { get; }
    }
}
