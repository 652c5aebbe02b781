// Stand-in for Plugin.Connectivity (not served): the machine's connectivity, read from its network
// interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        private static readonly Lazy<IConnectivity> _current = new Lazy<IConnectivity>(() => new NetworkConnectivity());
        private static IConnectivity _set;

        /// <summary>The machine's connectivity, unless a test set another (such as a network that goes offline).</summary>
        public static IConnectivity Current
        {
            get => _set ?? _current.Value;
            set => _set = value;
        }
    }

    /// <summary>
    /// Connected while a network interface other than loopback or a tunnel is up; raises the
    /// events when the system reports that this changed.
    /// </summary>
    public class NetworkConnectivity : IConnectivity
    {
        public NetworkConnectivity()
        {
            NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
        }

        public event ConnectivityChangedEventHandler ConnectivityChanged;

        public event ConnectivityTypeChangedEventHandler ConnectivityTypeChanged;

        public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();

        public IEnumerable<ConnectionType> ConnectionTypes
            => ActiveInterfaces().Select(n => n.NetworkInterfaceType switch
            {
                NetworkInterfaceType.Wireless80211 => ConnectionType.WiFi,
                NetworkInterfaceType.Ethernet => ConnectionType.Desktop,
                _ => ConnectionType.Other
            }).Distinct().ToList();

        public IEnumerable<ulong> Bandwidths
            => ActiveInterfaces().Where(n => n.Speed > 0).Select(n => (ulong)n.Speed).ToList();

        public void Dispose()
        {
            NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
        }

        private static IEnumerable<NetworkInterface> ActiveInterfaces()
            => NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up
                && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel);

        private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = e.IsAvailable });
            ConnectivityTypeChanged?.Invoke(this, new ConnectivityTypeChangedEventArgs { IsConnected = e.IsAvailable, ConnectionTypes = ConnectionTypes });
        }
    }
}
