using System.Runtime.CompilerServices;

using Plugin.Connectivity.Abstractions;

namespace Wellevia.ClientApp.Core.Utils
{
    /// <summary>
    /// Exposes connectivity state and changes through the Plugin.Connectivity event type.
    /// </summary>
    public interface IConnectivitySettings
    {
        event ConnectivityChangedEventHandler ConnectivityChanged;

        bool IsConnected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Delay, in milliseconds, that the in-app stand-ins of the server add to each call.
        /// </summary>
        int FakeLatencyInMilliseconds { get; }
    }
}
