// Stand-in for Plugin.Connectivity (not served): the device's network state and its changes.
using System;
using System.Collections.Generic;

namespace Plugin.Connectivity.Abstractions
{
    /// <summary>
    /// Unlike Plugin.Connectivity, this has no IsReachable methods, and ConnectionType has no
    /// Cellular member.
    /// </summary>
    public interface IConnectivity : IDisposable
    {
        event ConnectivityChangedEventHandler ConnectivityChanged;

        event ConnectivityTypeChangedEventHandler ConnectivityTypeChanged;

        bool IsConnected { get; }

        IEnumerable<ConnectionType> ConnectionTypes { get; }

        /// <summary>Speed of each active connection, in bits per second.</summary>
        IEnumerable<ulong> Bandwidths { get; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public delegate void ConnectivityTypeChangedEventHandler(object sender, ConnectivityTypeChangedEventArgs e);

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public class ConnectivityTypeChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }

        public IEnumerable<ConnectionType> ConnectionTypes { get; set; }
    }

    public enum ConnectionType
    {
        Desktop,
        WiFi,
        Other
    }
}
