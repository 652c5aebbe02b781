using Wellevia.ClientApp.Core.Infrastructure;
using Plugin.Settings.Abstractions;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// macOS device settings built on Plugin.Settings' ISettings.
    /// </summary>
    public class DeviceSettings : DeviceSettingsCross
    {
        public override bool IsNavigationHintRequired { get; protected set; }

        /// <summary>
        /// Get-only with no initializer, so this is null unless a constructor sets it.
        /// </summary>
        protected override ISettings AppSettings { get; }
    }
}
