using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Background sync with the server.
    /// </summary>
    public interface ISyncProcess
    {
        /// <summary>
        /// Set the flag when the start follows a login from another device.
        /// </summary>
        Task Start(bool isMultiloginRequest = false);

        Task Restart();
    }
}
