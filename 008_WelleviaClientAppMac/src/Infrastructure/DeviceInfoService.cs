using Wellevia.ClientApp.Core.Services;
using Wellevia.Hwid.MacOS;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// Provides device identity through the injected MacOSIDService.
    /// </summary>
    public class DeviceInfoService : IDeviceInfoService
    {
        private readonly MacOSIDService _idService;
        public DeviceInfoService(MacOSIDService macOSIDService)
        {
            _idService = macOSIDService;
        }

        /// <summary>
        /// Returns the same instance passed to the constructor.
        /// </summary>
        public MacOSIDService _macOSIDService => _idService;

        /// <summary>
        /// Get-only with no initializer, so this is always false.
        /// </summary>
        public bool SupportsRenderingLoop { get; }
    }
}
