/*
 * Static holder for runtime platform details: device hardware info taken from CrossDeviceInfo, a
 * China-culture flag that always returns true, and a connectivity field.
 */
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.ScoreViewer.Shared;
using Wellevia.Shared;
using PhoneNumbers;
using Plugin.Connectivity.Abstractions;
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;
using Xamarin.Essentials;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    internal static class WelleviaRuntimePlatform
    {
        private static readonly IHardwareInfo _hardwareInfo = CrossDeviceInfo.Current;

        public static bool IsChinaCulture => true;

        private static IConnectivity _connectivity;
    }
}
