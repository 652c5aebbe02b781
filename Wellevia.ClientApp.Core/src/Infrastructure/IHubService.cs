/*
 * Contract for a SignalR hub client. Init takes the API URL, GetHubConnection hands out the
 * HubConnection, and CloseConnectionAsync shuts the connection down; two flags report whether it
 * is initialized and connected.
 */
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.SignalR.Client;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public interface IHubService
    {
        bool IsInitialized { [MethodImpl(MethodImplOptions.NoInlining)]get; }
        bool IsConnected { [MethodImpl(MethodImplOptions.NoInlining)]get; }


        [MethodImpl(MethodImplOptions.NoInlining)]
        void Init(string apiUrl);

        [MethodImpl(MethodImplOptions.NoInlining)]
        HubConnection GetHubConnection();

        [MethodImpl(MethodImplOptions.NoInlining)]
        System.Threading.Tasks.Task CloseConnectionAsync();

    }
}
