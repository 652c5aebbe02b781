using Plugin.Connectivity.Abstractions;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    /// <summary>
    /// A fallback that always reports a connection. Its connection types and bandwidths are empty
    /// lists. Its events drop their handlers, so subscribers are never told of a change.
    /// </summary>
    [ExcludeFromCodeCoverage]
    class DefaultConnectivity : IConnectivity
    {
        /// <summary>Raised when the internet connectivy changes.</summary>
        public event ConnectivityChangedEventHandler ConnectivityChanged
        {
            add { }
            remove { }
        }

        /// <summary>Raised when the connection type changes.</summary>
        public event ConnectivityTypeChangedEventHandler ConnectivityTypeChanged
        {
            add { }
            remove { }
        }

        /// <summary>Gets a boolean value indicating whether there is internet connectivy.</summary>
        /// <value><c>true</c> if there is internet connectivy; otherwise, <c>false</c>.</value>
        public bool IsConnected { get; } = true;

        /// <summary>Gets a list of all the connection types.</summary>
        public IEnumerable<ConnectionType> ConnectionTypes { get; } = new List<ConnectionType>();

        /// <summary>Gets a list of all the bandwidths.</summary>
        public IEnumerable<ulong> Bandwidths { get; } = new List<ulong>();

        /// <summary>
        /// Dispose this instance.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
