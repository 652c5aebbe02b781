using System;
using AppKit;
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

        public string GetDeviceId() => _idService.GetId();

        public string GetDeviceName() => Environment.MachineName;

        /// <summary>
        /// The screen's pixels per point (2 on a Retina screen), so pages come at the resolution
        /// the screen shows.
        /// </summary>
        public int GetDesiredScoreQuality() => Math.Max(1, (int)Math.Round((double)NSScreen.MainScreen.BackingScaleFactor));
    }
}
