/*
 * Stores app and device preferences in a platform settings store supplied by the derived class.
 * Each property reads and writes one entry keyed by its own property name, falling back to a
 * constant default when nothing is stored. ClearAllData wipes every stored entry at once.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public abstract class DeviceSettingsCross : IDeviceSettings
    {
        #region Private Fields

        /// <summary>
        /// Defaults returned while an entry has never been written or has been cleared. For
        /// example, IsFirstRun reads true on a fresh install.
        /// </summary>
        private const bool IsHintRequiredDefault = true;
        private const int HintDisplayedCountDefault = 0;
        private const bool IsFirstRunDefault = true;
        private const bool OpenInstrumentSelectionDefault = true;
        private const string VersionSkippedDefault = "";

        #endregion

        #region Public methods

        public virtual bool IsNavigationHintRequired {
            // Virtual, unlike the other settings, so derived classes can override this property.
            get => AppSettings.GetValueOrDefault(nameof(IsNavigationHintRequired), IsHintRequiredDefault);
            set => AppSettings.AddOrUpdateValue(nameof(IsNavigationHintRequired), value);
        }

        public int HintDisplayCount {
            get => AppSettings.GetValueOrDefault(nameof(HintDisplayCount), HintDisplayedCountDefault);
            set => AppSettings.AddOrUpdateValue(nameof(HintDisplayCount), value);
        }

        public bool IsFirstRun {
            get => AppSettings.GetValueOrDefault(nameof(IsFirstRun), IsFirstRunDefault);
            set => AppSettings.AddOrUpdateValue(nameof(IsFirstRun), value);
        }

        public string VersionSkipped
        {
            get => AppSettings.GetValueOrDefault(nameof(VersionSkipped), VersionSkippedDefault);
            set => AppSettings.AddOrUpdateValue(nameof(VersionSkipped), value);
        }

        public bool OpenInstrumentSelection
        {
            get => AppSettings.GetValueOrDefault(nameof(OpenInstrumentSelection), OpenInstrumentSelectionDefault);
            set => AppSettings.AddOrUpdateValue(nameof(OpenInstrumentSelection), value);
        }

        public string DeviceToken
        {
            // These entries default to null, not to an empty string as VersionSkipped does.
            get => AppSettings.GetValueOrDefault(nameof(DeviceToken), default(string));
            set => AppSettings.AddOrUpdateValue(nameof(DeviceToken), value);
        }

        public string OneSignalPlayerId
        {
            get => AppSettings.GetValueOrDefault(nameof(OneSignalPlayerId), default(string));
            set => AppSettings.AddOrUpdateValue(nameof(OneSignalPlayerId), value);
        }

        public string LoginProvidersJson
        {
            get => AppSettings.GetValueOrDefault(nameof(LoginProvidersJson), default(string));
            set => AppSettings.AddOrUpdateValue(nameof(LoginProvidersJson), value);
        }

        /// <summary>
        /// Computed from the running operating system on every read and never stored.
        /// </summary>
        public bool IsMobile => System.OperatingSystem.IsAndroid() || System.OperatingSystem.IsIOS();

        public void ClearAllData()
        {
            // Clears the store supplied by AppSettings, after which every property reads its
            // default again.
            AppSettings.Clear();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Each platform supplies its own store. It is read on every property access.
        /// </summary>
        protected abstract ISettings AppSettings { get; }

        #endregion
    }
}
