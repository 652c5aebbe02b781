// Stand-in for Plugin.Settings (not served): keeps the values as text in a JSON file.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    /// <summary>
    /// Plugin.Settings also offers Remove, Contains, more value types and a fileName argument on
    /// each call; this class handles only bool, int and string.
    /// </summary>
    public class FileSettings : ISettings
    {
        private readonly object _lock = new object();
        private readonly string _path;
        private Dictionary<string, string> _values;

        public FileSettings(string path)
        {
            _path = path;
        }

        public bool GetValueOrDefault(string key, bool defaultValue)
            => Read(key) is string value && bool.TryParse(value, out var result) ? result : defaultValue;

        public int GetValueOrDefault(string key, int defaultValue)
            => Read(key) is string value && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : defaultValue;

        public string GetValueOrDefault(string key, string defaultValue)
            => Read(key) ?? defaultValue;

        public bool AddOrUpdateValue(string key, bool value) => Write(key, value.ToString());

        public bool AddOrUpdateValue(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        public bool AddOrUpdateValue(string key, string value) => Write(key, value);

        public void Clear()
        {
            lock (_lock)
            {
                Values.Clear();
                Save();
            }
        }

        private Dictionary<string, string> Values
            => _values ??= File.Exists(_path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();

        private string Read(string key)
        {
            lock (_lock)
                return Values.TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>A null value removes the key, so its default is read again.</summary>
        private bool Write(string key, string value)
        {
            lock (_lock)
            {
                if (value == null)
                    Values.Remove(key);
                else
                    Values[key] = value;
                Save();
                return true;
            }
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            File.WriteAllText(_path, JsonSerializer.Serialize(Values));
        }
    }
}
