// Stand-in for Plugin.DeviceInfo (not served): the device's hardware facts; the project names the
// type and reads none of them.
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static IHardwareInfo Current { get; } = new HardwareInfo();

        private class HardwareInfo : IHardwareInfo
        {
        }
    }
}
