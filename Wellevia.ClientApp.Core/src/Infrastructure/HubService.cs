using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR.Client;
using Wellevia.ClientApp.Core.Security;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public class HubService : IHubService
    {
        #region Private fields

        private const string MultiloginHub = "multiloginhub";

        /// <summary>
        /// Static: every HubService instance shares one connection, while _hubUrl and IsInitialized
        /// belong to each instance.
        /// </summary>
        private static HubConnection _connection;

        private static object _syncRoot = new object();
        private readonly IAccessTokenProvider _accessTokenProvider;
        private string _hubUrl;

        #endregion

        #region Constructors

        public HubService(IAccessTokenProvider accessTokenProvider)
        {
            _accessTokenProvider = accessTokenProvider;
        }

        #endregion

        #region IIoTHubService

        /// <summary>
        /// Has the method been called and the object is initialized
        /// </summary>
        public bool IsInitialized => _hubUrl != null;

        /// <summary>
        /// Is connection started
        /// </summary>
        public bool IsConnected => _connection != null && _connection.State == HubConnectionState.Connected;

        /// <summary>
        /// Later calls on the same instance are ignored, even with a different apiUrl. An apiUrl of
        /// "X" gives the hub URL "X/multiloginhub".
        /// </summary>
        public void Init(string apiUrl)
        {
            if (IsInitialized) return;

            _hubUrl = $"{apiUrl}/{MultiloginHub}";

            // Builds the connection but does not start it. IsConnected stays false until the
            // connection is started.
            EnsureConnection();
        }

        /// <summary>
        /// Builds a new connection when the last one was closed.
        /// </summary>
        public HubConnection GetHubConnection()
        {
            lock (_syncRoot)
            {
                EnsureConnection();
                return _connection;
            }
        }

        public async System.Threading.Tasks.Task CloseConnectionAsync()
        {
            HubConnection connection;
            lock (_syncRoot)
            {
                connection = _connection;
                _connection = null;
            }

            if (connection != null)
            {
                await connection.StopAsync();
                await connection.DisposeAsync();
            }
        }

        #endregion

        #region Private methods

        private void EnsureConnection()
        {
            // The connection is kept until it is closed: one not started yet, or dropped, starts
            // again as it is, with the handlers registered on it.
            if (_connection == null)
            {
                _connection = new HubConnectionBuilder()
                        .WithUrl(_hubUrl, OnConnectionOptions)
                        .Build();
            }
        }

        private void OnConnectionOptions(HttpConnectionOptions options)
        {
            // The delegate runs on each connection attempt, so a renewed token is used whenever
            // the connection starts.
            options.AccessTokenProvider = () => _accessTokenProvider.GetAccessToken();
        }

        #endregion

    }
}
