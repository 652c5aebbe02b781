/*
 * Besides the device id and name, it reports the integer score quality the device wants and
 * whether the device supports a rendering loop.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Provides device information like id and name.
    /// </summary>
    public interface IDeviceInfoService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        string GetDeviceId();

        [MethodImpl(MethodImplOptions.NoInlining)]
        string GetDeviceName();

        [MethodImpl(MethodImplOptions.NoInlining)]
        int GetDesiredScoreQuality();

        bool SupportsRenderingLoop { [MethodImpl(MethodImplOptions.NoInlining)]get; }
    }
}
