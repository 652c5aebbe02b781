/*
 * AppSettings gives the base class the settings plugin's current store; IsNavigationHintRequired
 * lives only in memory.
 */
using Wellevia.ClientApp.Core.Infrastructure;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class DeviceSettings : DeviceSettingsCross
    {
        public override bool IsNavigationHintRequired { get; set; }

        protected override ISettings AppSettings { get; } = CrossSettings.Current;
    }
}
