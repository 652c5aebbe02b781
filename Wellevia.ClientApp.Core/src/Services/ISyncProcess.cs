using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Enums;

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

        /// <summary>
        /// Fetches the installation status from the server outside the background schedule; false
        /// when the sync did not get through.
        /// </summary>
        Task<bool> ManuallyTriggerGetInstallationStatusSync(ManualSyncTrigger trigger, CancellationToken cancellationToken);
    }
}
