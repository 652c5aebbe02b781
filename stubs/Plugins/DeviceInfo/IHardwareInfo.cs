// Stand-in for Plugin.DeviceInfo (not served): the device's hardware facts.
namespace Plugin.DeviceInfo.Abstractions
{
    public interface IHardwareInfo
    {
    }
}
