/*
 * Per-device settings that callers read and write: navigation-hint state, first-run flag, a
 * skipped version, instrument-selection flag, device and OneSignal identifiers, and login
 * providers. IsMobile is the only read-only member, and ClearAllData wipes them as a group.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public interface IDeviceSettings
    {
        /// <summary>
        /// The hint flag and HintDisplayCount are separate values, so a caller can count how often
        /// the hint was shown while the flag stays set.
        /// </summary>
        bool IsNavigationHintRequired { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        int HintDisplayCount { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        bool IsFirstRun { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        string VersionSkipped { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        bool OpenInstrumentSelection { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        string DeviceToken { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        string OneSignalPlayerId { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        /// <summary>
        /// Login providers are kept as a single JSON string, which callers must serialize and parse
        /// themselves.
        /// </summary>
        string LoginProvidersJson { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        /// <summary>
        /// True on a phone or tablet operating system.
        /// </summary>
        bool IsMobile { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ClearAllData();
    }
}
