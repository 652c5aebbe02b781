/*
 * Holds one shared object, created on first read of Instance, for connectivity-related state; the
 * private constructor means no other code can make another instance.
 */
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public class ConnectionHost
    {
        private static ConnectionHost instance;
        private IConnectivityInfo _connectivityViewModel;

        private ConnectionHost()
        {
        }

        /// <summary>
        /// The first read creates the instance and stores it in the static field, so every later
        /// read returns that same object.
        /// </summary>
        public static ConnectionHost Instance => instance ?? (instance = new ConnectionHost());

        public bool IHaveInternet { get; }

        public void Init(IConnectivityInfo connectivityViewModel)
        {
        }
    }
}
