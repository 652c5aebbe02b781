// Stand-in for Plugin.Settings (not served): the app's shared settings, kept in a file in the user's
// application data folder.
using System;
using System.Collections.Concurrent;
using System.IO;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static readonly ConcurrentDictionary<string, ISettings> _byFolder = new ConcurrentDictionary<string, ISettings>();

        /// <summary>The settings of the application data folder in use: a program started in another home reads its own.</summary>
        public static ISettings Current => _byFolder.GetOrAdd(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create),
            folder => new FileSettings(Path.Combine(folder, "Plugin.Settings", "settings.json")));
    }
}
