// Stand-in for Plugin.Settings (not served): the app's shared settings, kept in a file in the user's
// application data folder.
using System;
using System.IO;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static readonly Lazy<ISettings> _current = new Lazy<ISettings>(() => new FileSettings(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "Plugin.Settings", "settings.json")));

        public static ISettings Current => _current.Value;
    }
}
