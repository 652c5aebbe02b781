/*
 * Supplies the Mac device details that the API-based notification base class registers with: the
 * app id from settings, a fixed device type, the UTC offset in seconds (for example 7200 at
 * UTC+2), the machine name, the app version and the OS version string. A link from a notification
 * is opened by resolving the URL parser and the navigation service from the container at call
 * time, parsing the link and then navigating to it.
 */
using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Hwid;
using Serilog;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class NotificationService : BaseApiBasedNotificationService
    {  
        /// <summary>
        /// The push service's device type of a Mac.
        /// </summary>
        private const int MacOsDeviceType = 9;

        private readonly IAppVersion _appVersion;

        public NotificationService(IDeviceSettings deviceSettings, IMvxLogProvider logProvider, IAppVersion appVersion)
            : base(deviceSettings, logProvider)
        {
            _appVersion = appVersion;
        }

        protected override string AppId => AppSettings.OneSignalAppId;

        protected override int DeviceType => MacOsDeviceType;

        /// <summary>
        /// The local offset from UTC in seconds.
        /// </summary>
        protected override int Timezone => (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalSeconds;

        /// <summary>
        /// Reports the computer's name, not a hardware model.
        /// </summary>
        protected override string DeviceModel => Environment.MachineName;

        protected override string AppVersion => _appVersion.Version;

        protected override string DeviceOs => Environment.OSVersion.VersionString;

        /// <summary>
        /// Opens the screen of the link, as an app link does.
        /// </summary>
        protected override async Task OpenDeepLink(string link)
        {
            // Parsing must finish before navigation, since the navigation call takes the parsed
            // link.
            var navLink = await Mvx.IoCProvider.Resolve<IUrlLinkParser>().GetNavLinkAsync(link);
            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(navLink);
        }

        public override void AskPermissionsIfNeeded()
        {           
        }
    }
}
